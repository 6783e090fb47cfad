/*
 * Gives read access to per-property tracking: the changed properties, the track info of every
 * tracked property, and lookup of one property's info by name.
 */
using System.Collections.Generic;

namespace Trackable.ObjectChangeTracker.Common.Contracts
{
    public interface IPropertyChangeTracker
    {
        IEnumerable<PropertyChangeInfo> Changes { get; }
        IEnumerable<PropertyTrackInfo> PropertyTrackInfos { get; }

        bool TryGetPropertyTrackInfo(string propertyName, out PropertyTrackInfo propertyTrackInfo);
        PropertyTrackInfo GetPropertyTrackInfo(string propertyName);
    }
}
