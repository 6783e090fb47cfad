/*
 * Holds one property's value at the start of tracking and its latest value. HasChanged compares
 * the two through ObjectCompare each time it is called.
 */
using System;
using CommonLightweightUtils.Comparer;

namespace Trackable.ObjectChangeTracker.Common
{
    public class PropertyTrackInfo : IDisposable
    {
        public PropertyTrackInfo(string name, object initialPropertyValue)
        {
            Name = name;
            InitialPropertyValue = initialPropertyValue;
            CurrentPropertyValue = initialPropertyValue;
        }

        public string Name { get; }

        public object InitialPropertyValue { get; }

        public object CurrentPropertyValue { get; set; }

        public bool HasChanged()
        {
            return !ObjectCompare.AreObjectsEqual(InitialPropertyValue, CurrentPropertyValue);
        }

        public void Dispose()
        {
            // Only the current value is reset; the name and the initial value stay.
            CurrentPropertyValue = default(object);
        }
    }

}
