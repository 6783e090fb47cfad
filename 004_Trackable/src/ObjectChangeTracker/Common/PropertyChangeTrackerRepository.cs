/*
 * Records property changes for many objects, with one PropertyChangeTracker per object, created on
 * that object's first recorded change. The property names passed to the constructor are only
 * queried by IsPropertyTrackable. TrackPropertyValueChange records any name it receives.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Trackable.ObjectChangeTracker.Common
{
    public class PropertyChangeTrackerRepository : IDisposable
    {
        private ImmutableHashSet<string> _propertiesToTrack;
        /// <summary>
        /// Keyed by the object itself, so lookup uses the object's Equals and GetHashCode, and two
        /// equal items share one tracker.
        /// </summary>
        private readonly Dictionary<object, PropertyChangeTracker> _changeTrackerRespository;

        public PropertyChangeTrackerRepository(IEnumerable<string> propertiesToTrack)
        {
            _propertiesToTrack = propertiesToTrack.ToImmutableHashSet();
            _changeTrackerRespository = new Dictionary<object, PropertyChangeTracker>();
        }

        /// <summary>
        /// Afterwards nothing is tracked and no change is listed.
        /// </summary>
        public void Dispose()
        {
            _propertiesToTrack = _propertiesToTrack.Clear();
            _changeTrackerRespository.Clear();
        }

        public bool IsPropertyTrackable(string propertyName) => _propertiesToTrack.Contains(propertyName);

        public void TrackPropertyValueChange(object ownerCollectionItem, string propertyName, object oldValue, object newValue)
        {
            if (!_changeTrackerRespository.TryGetValue(ownerCollectionItem, out PropertyChangeTracker existingChangeTracker))
            {
                existingChangeTracker = new PropertyChangeTracker();
                _changeTrackerRespository.Add(ownerCollectionItem, existingChangeTracker);
            }

            existingChangeTracker.SetPropertyTrackInfo(propertyName, oldValue, newValue);
        }

        /// <summary>
        /// Lists every object that has ever recorded a change. If an object's values compare equal
        /// to their initial ones again, it still appears, with an empty change list.
        /// </summary>
        public IImmutableList<ObjectPropertyChangeInfo> Changes => _changeTrackerRespository
            .Select(ctr => new ObjectPropertyChangeInfo(ctr.Key, ctr.Value.Changes.ToImmutableList())).ToImmutableList();
    }
}
