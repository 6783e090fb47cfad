using System.Collections.Generic;
using System.Collections.Immutable;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using CommonLightweightUtils.Dynamic;
using CommonLightweightUtils.Extensions;
using CommonLightweightUtils.Payload;
using ImpromptuInterface;
using Trackable.CollectionChangeTracker.Contracts;
using Trackable.ObjectChangeTracker.DynamicBased;

namespace Trackable.CollectionChangeTracker.DynamicBased
{
    /// <summary>
    /// Dynamic proxy around a list: calls go to the decorated list, while the items it hands out
    /// (by index or enumeration) are property change tracking proxies of the decorated items. It
    /// also tracks which items were added and removed since Initialize.
    /// </summary>
    public class DynamicBasedTrackableCollection<TElemType> : DynamicObject, ICollectionChangeTracker<TElemType>, IChangeTrackableCollection<TElemType>
        where TElemType : class
    {
        private readonly IList<TElemType> _decoratedCollection;
        private readonly ICollection<PropertyInfo> _propertiesToTrack;
        private readonly OptimizedDynamicMethodInvoker<IList<TElemType>> _methodInvoker;
        private readonly Dictionary<TElemType, TElemType> _proxyObjects = new Dictionary<TElemType, TElemType>();
        private ImmutableHashSet<TElemType> _initialItems = ImmutableHashSet<TElemType>.Empty;

        public DynamicBasedTrackableCollection(IList<TElemType> decoratedCollection, IEnumerable<PropertyInfo> propertiesToTrack)
        {
            _decoratedCollection = decoratedCollection;
            _propertiesToTrack = propertiesToTrack.ToList();
            _methodInvoker = new OptimizedDynamicMethodInvoker<IList<TElemType>>(decoratedCollection);
        }

        /// <summary>
        /// The tracking proxies of the decorated items, in the same order.
        /// </summary>
        protected IList<TElemType> ProxyObjectCollection { get; private set; } = new List<TElemType>();

        public ICollectionChangeTracker<TElemType> CollectionChangeTracker => this;

        public IImmutableSet<TElemType> AddedItems => _decoratedCollection.Except(_initialItems).ToImmutableHashSet();

        public IImmutableSet<TElemType> RemovedItems => _initialItems.Except(_decoratedCollection);

        public IImmutableSet<TElemType> CollectionChanges => AddedItems.Union(RemovedItems);

        public bool AnyCollectionChanges() => CollectionChanges.Count > 0;

        /// <summary>
        /// This proxy typed as the list, so every call goes through the dynamic members.
        /// </summary>
        public IList<TElemType> ActLikeDecoratedType() => this.ActLike<IList<TElemType>>();

        /// <summary>
        /// Wraps the items present now; derived classes call it once their own state is set.
        /// </summary>
        protected void Initialize()
        {
            _initialItems = _decoratedCollection.ToImmutableHashSet();
            SynchronizeProxyObjects();
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = Impromptu.InvokeGet(_decoratedCollection, binder.Name);
            return true;
        }

        public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
        {
            result = ProxyObjectCollection[(int)indexes[0]];
            return true;
        }

        public override bool TrySetIndex(SetIndexBinder binder, object[] indexes, object value)
            => TrySetIndexCustomized((int)indexes[0], value);

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
            => TryInvokeMemberCustomized(binder.Name, args, out result);

        protected virtual bool TryInvokeMemberCustomized(string methodName, object[] args, out object result)
            => InternalTryInvoke(methodName, args, out result);

        /// <summary>
        /// Calls the method on the decorated list with the items behind any proxies passed, then
        /// brings the proxies in line. Enumeration hands out the proxies.
        /// </summary>
        protected bool InternalTryInvoke(string methodName, object[] args, out object result)
        {
            if (methodName == nameof(IEnumerable<TElemType>.GetEnumerator))
            {
                result = ProxyObjectCollection.GetEnumerator();
                return true;
            }

            var succeeded = _methodInvoker.TryInvoke(methodName, args.Select(Unwrap).ToArray(), out result);
            SynchronizeProxyObjects();
            return succeeded;
        }

        protected virtual bool TrySetIndexCustomized(int index, object value) => TrySetIndexInternal(index, value);

        protected bool TrySetIndexInternal(int index, object value)
        {
            _decoratedCollection[index] = (TElemType)Unwrap(value);
            SynchronizeProxyObjects();
            return true;
        }

        /// <summary>
        /// Sets the item without the customized hook (undo uses it to restore a value).
        /// </summary>
        protected bool TrySetIndexMainPort(int index, object value) => TrySetIndexInternal(index, value);

        protected virtual TElemType GenerateDynamicDecoratedProxyObject(TElemType objectToDecorate, ICollection<PropertyInfo> propertiesToTrack)
            => new DynamicBasedPropertyChangeTracker<TElemType>(objectToDecorate, propertiesToTrack).ActLikeDecoratedType;

        private static object Unwrap(object value)
            => value.InferUnderlyingInstance<object, IHavePayload<TElemType>>()?.Payload ?? value;

        private void SynchronizeProxyObjects()
        {
            ProxyObjectCollection = _decoratedCollection.Select(ProxyObjectOf).ToList();
        }

        private TElemType ProxyObjectOf(TElemType item)
        {
            if (item == null)
                return null;
            if (!_proxyObjects.TryGetValue(item, out var proxyObject))
                _proxyObjects.Add(item, proxyObject = GenerateDynamicDecoratedProxyObject(item, _propertiesToTrack));
            return proxyObject;
        }
    }
}
