/*
 * Get-only result records for change queries. PropertyChangeInfo holds one property's name with
 * its initial and current value. ObjectPropertyChangeInfo groups such records under the object
 * they belong to. Both only store what their constructors receive, and the repository builds one
 * ObjectPropertyChangeInfo per tracked object.
 */
using System.Collections.Immutable;

namespace Trackable.ObjectChangeTracker.Common
{
    public class ObjectPropertyChangeInfo
    {
        public object Instance { get; }

        public IImmutableList<PropertyChangeInfo> PropertyChangeInfos { get; }

        public ObjectPropertyChangeInfo(object instance,
            IImmutableList<PropertyChangeInfo> propertyChangeInfos)
        {
            Instance = instance;
            PropertyChangeInfos = propertyChangeInfos;
        }
    }

    public class PropertyChangeInfo
    {
        public string PropertyName { get; }
        public object InitialPropertyValue { get; }
        public object CurrentPropertyValue { get; }

        public PropertyChangeInfo(string propertyName, object initialPropertyValue, object currentPropertyValue)
        {
            PropertyName = propertyName;
            InitialPropertyValue = initialPropertyValue;
            CurrentPropertyValue = currentPropertyValue;
        }
    }
}
