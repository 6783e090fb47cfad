/*
 * Tracks chosen properties of an INotifyPropertyChanged object by listening to its PropertyChanged
 * event instead of wrapping writes. The constructor takes a snapshot of the initial values and
 * then subscribes. Each later notification for a tracked name updates that property's current
 * value and calls an optional callback. Dispose detaches the handler and clears the tracked
 * values, after which notifications no longer reach this tracker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using CommonLightweightUtils.Dispose;
using CommonLightweightUtils.Extensions;
using CommonLightweightUtils.Payload;
using CommonLightweightUtils.PropertyChanged;
using ImpromptuInterface;
using Trackable.ObjectChangeTracker.Common;
using Trackable.ObjectChangeTracker.Common.Contracts;

namespace Trackable.ObjectChangeTracker.EventBased
{
    public class EventBasedPropertyChangeTracker<TInterface> : IPropertyChangeRecorder, IHavePayload<TInterface>, IDisposable where TInterface : class, INotifyPropertyChanged
    {
        public delegate void PropertyTrackInfoChanged(PropertyTrackInfo trackInfo);

        public TInterface Payload { get; }

        private readonly PropertyTrackInfoChanged _notifyOnPropertyTrackInfoChanged;
        private readonly PropertyChangeTracker _propertyChangeTracker;
        private readonly IDisposable _propertyChangedDisposable;


        public EventBasedPropertyChangeTracker(TInterface propertyChangedCapableObject, IEnumerable<PropertyInfo> trackableProperties) :
            this(propertyChangedCapableObject, trackableProperties, updatedPropValue => { }) { }

        public EventBasedPropertyChangeTracker(TInterface propertyChangedCapableObject, params System.Linq.Expressions.Expression<Func<TInterface, object>>[] propertySelectors) : 
            this(propertyChangedCapableObject, propertySelectors.GetPropertyInfos(), updatedPropValue => { }) { }

        public EventBasedPropertyChangeTracker(TInterface propertyChangedCapableObject, PropertyTrackInfoChanged onPropertyTrackInfoChanged, params System.Linq.Expressions.Expression<Func<TInterface, object>>[] propertySelectors) :
            this(propertyChangedCapableObject, propertySelectors.GetPropertyInfos(), onPropertyTrackInfoChanged) { }


        public EventBasedPropertyChangeTracker(TInterface propertyChangedCapableObject, IEnumerable<PropertyInfo> trackableProperties, PropertyTrackInfoChanged notifyOnPropertyTrackInfoChanged)
        {
            Payload = propertyChangedCapableObject;

            // Initial values are read before the handler is attached, so they reflect the state at
            // construction.
            PropertyTrackInfo[] propertyTrackInfos = trackableProperties.Select(x => new PropertyTrackInfo(x.Name, Impromptu.InvokeGet(propertyChangedCapableObject, x.Name))).ToArray();

            _propertyChangeTracker = new PropertyChangeTracker(propertyTrackInfos);


            //Event unsubscriben damit der DynamicProxy nicht im Speicher bleibt!! wichtig!
            propertyChangedCapableObject.PropertyChanged += OnPropertyChanged;

            // Removes the same method group that was added, on the constructor argument, which is
            // also Payload.
            _propertyChangedDisposable = new DisposeHandle(() => propertyChangedCapableObject.PropertyChanged -= OnPropertyChanged);

            _notifyOnPropertyTrackInfoChanged = notifyOnPropertyTrackInfoChanged;
        }

        public virtual void Dispose()
        {
            // Because the handler is detached first, a notification raised afterwards no longer
            // calls OnPropertyChanged.
            _propertyChangedDisposable.Dispose();
            _propertyChangeTracker.Dispose();
        }

        

        public IPropertyChangeTracker PropertyChangeTracker => _propertyChangeTracker;



        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;

            // A null name, which by convention signals that all properties changed, is ignored, as
            // are names that are not tracked.
            if (propertyName == null || !_propertyChangeTracker.TryGetPropertyTrackInfo(propertyName, out PropertyTrackInfo trackInfo))
                return;

            object newValue;
            // Uses the value carried by the event args when there is one; otherwise reads it back
            // from Payload by name.
            if (e is IPropertyValueChangedEventArgs valueChangedEventArgs)
                newValue = valueChangedEventArgs.NewValue;
            else
                newValue = Impromptu.InvokeGet(Payload, propertyName);

            trackInfo.CurrentPropertyValue = newValue;

            // The callback runs synchronously on the thread that raised PropertyChanged.
            _notifyOnPropertyTrackInfoChanged(trackInfo);
        }

        /// <summary>
        /// Recomputed on every read by comparing each tracked property with its initial value.
        /// </summary>
        public bool HasAnyChanges => _propertyChangeTracker.Changes.Any();
    }
}
