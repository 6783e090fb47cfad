/*
 * Wraps an object in a DynamicObject that records writes to chosen properties before passing them
 * on. Initial values are read once, in the constructor. Reads, method calls and writes all go to
 * Payload by name, through ImpromptuInterface and the method invoker. ActLikeDecoratedType gives a
 * TInterface-typed proxy over this wrapper so callers can use it like the wrapped object.
 * Subclasses can intercept tracked writes by overriding SetTrackedPropertyOfDecoratedObject.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using CommonLightweightUtils.Dispose;
using CommonLightweightUtils.Dynamic;
using CommonLightweightUtils.Extensions;
using CommonLightweightUtils.Payload;
using ImpromptuInterface;
using Trackable.ObjectChangeTracker.Common;
using Trackable.ObjectChangeTracker.Common.Contracts;

namespace Trackable.ObjectChangeTracker.DynamicBased
{
    public class DynamicBasedPropertyChangeTracker<TInterface> : DynamicObject, IPropertyChangeRecorder, IHavePayload<TInterface>, IDisposable where TInterface : class
    {
        private readonly PropertyChangeTracker _propertyChangeTracker;
        private readonly OptimizedDynamicMethodInvoker<TInterface> _optimizedMethodInvoker;

        public DynamicBasedPropertyChangeTracker(TInterface decoratedObject, params System.Linq.Expressions.Expression<Func<TInterface, object>>[] propertySelectors) :
            this(decoratedObject, propertySelectors.GetPropertyInfos()) { }

        public DynamicBasedPropertyChangeTracker(TInterface decoratedObject, IEnumerable<PropertyInfo> trackableProperties)
        {
            Payload = decoratedObject;
            _optimizedMethodInvoker = new OptimizedDynamicMethodInvoker<TInterface>(decoratedObject);
            // Takes a snapshot of each property's value at construction. A property listed twice
            // makes the PropertyChangeTracker constructor throw.
            PropertyTrackInfo[] propertyTrackInfos = trackableProperties.Select(x => new PropertyTrackInfo(x.Name, Impromptu.InvokeGet(decoratedObject, x.Name))).ToArray();

            _propertyChangeTracker = new PropertyChangeTracker(propertyTrackInfos);
        }

        public void Dispose()
        {
            _propertyChangeTracker.Dispose();
        }


        public IPropertyChangeTracker PropertyChangeTracker => _propertyChangeTracker;

        public TInterface ActLikeDecoratedType
        {
            get
            {
                // The proxy routes member access on it into TryGetMember, TrySetMember and
                // TryInvokeMember below.
                return this.ActLike<TInterface>();
            }
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = Impromptu.InvokeGet(Payload, binder.Name);
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object newPropertyValue)
        {
            var propertyName = binder.Name;

            // Untracked names are written straight through without recording. After Dispose has
            // cleared the tracker, every name is.
            if (!_propertyChangeTracker.TryGetPropertyTrackInfo(propertyName, out PropertyTrackInfo existingPropertyTrackInfo))
                return SetPropertyOfDecoratedObject(propertyName, newPropertyValue);

            var currentPropertyValue = existingPropertyTrackInfo.CurrentPropertyValue;
            // The track info is updated before the payload is set, and the overwritten value is
            // passed to the hook so overrides see both old and new.
            existingPropertyTrackInfo.CurrentPropertyValue = newPropertyValue;

            return SetTrackedPropertyOfDecoratedObject(propertyName, currentPropertyValue, newPropertyValue);
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            return _optimizedMethodInvoker.TryInvoke(binder.Name, args, out result);
        }

        public override string ToString()
        {
            return Payload.ToString();
        }


        protected virtual bool SetTrackedPropertyOfDecoratedObject(string propertyName, object currentPropertyValue, object newPropertyValue)
        {
            return SetPropertyOfDecoratedObject(propertyName, newPropertyValue);
        }


        protected bool SetPropertyOfDecoratedObject(string propertyName, object value)
        {
            // Always reports success; any exception from InvokeSet reaches the caller of the
            // dynamic set.
            Impromptu.InvokeSet(Payload, propertyName, value);
            
            return true;
        }

        public TInterface Payload { get; }
    }
}
