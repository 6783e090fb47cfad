/*
 * Keeps one PropertyTrackInfo per property name and reports which of them differ from their
 * initial value. The object trackers build it with a fixed set of names. The repository starts it
 * empty and adds names on the first write through SetPropertyTrackInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Trackable.ObjectChangeTracker.Common.Contracts;

namespace Trackable.ObjectChangeTracker.Common
{
    public class PropertyChangeTracker : IPropertyChangeTracker, IDisposable
    {
        private readonly Dictionary<string, PropertyTrackInfo> _propertyTrackInfo;


        public PropertyChangeTracker(params PropertyTrackInfo[] propertyTrackInfo)
        {
            // ToDictionary throws ArgumentException on duplicate names, for example when two
            // selectors name the same property.
            _propertyTrackInfo = propertyTrackInfo.ToDictionary(x => x.Name, x => x);
        }


        /// <summary>
        /// Evaluated lazily on each enumeration, so it reflects the values at the moment it is
        /// enumerated.
        /// </summary>
        public IEnumerable<PropertyChangeInfo> Changes => _propertyTrackInfo.Where(x => x.Value.HasChanged()).Select(x => new PropertyChangeInfo(x.Key, x.Value.InitialPropertyValue, x.Value.CurrentPropertyValue));

        public bool TryGetPropertyTrackInfo(string propertyName, out PropertyTrackInfo propertyTrackInfo)
        {
            return _propertyTrackInfo.TryGetValue(propertyName, out propertyTrackInfo);
        }

        public void SetPropertyTrackInfo(string propertyName, object oldValue, object currentValue)
        {
            // oldValue seeds the initial value only the first time a name is seen; later calls
            // keep it. For example, writes 1→2 and then 2→3 leave initial 1 and current 3.
            if (!_propertyTrackInfo.TryGetValue(propertyName, out PropertyTrackInfo propertyTrackInfo))
            {
                propertyTrackInfo = new PropertyTrackInfo(propertyName, oldValue);
                _propertyTrackInfo.Add(propertyName, propertyTrackInfo);
            }

            propertyTrackInfo.CurrentPropertyValue = currentValue;
        }

        public PropertyTrackInfo GetPropertyTrackInfo(string propertyName)
        {
            // Throws KeyNotFoundException for an untracked name, unlike TryGetPropertyTrackInfo.
            return _propertyTrackInfo[propertyName];
        }

        public IEnumerable<PropertyTrackInfo> PropertyTrackInfos => _propertyTrackInfo.Values;

        public void Dispose()
        {
            _propertyTrackInfo.Clear();
        }
    }
}
