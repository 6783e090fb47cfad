/*
 * Extends PropertyChangedEventArgs with the old and new value, so it can be raised through a
 * standard PropertyChanged event. The non-generic interface members return the same values typed
 * as object, boxing value types.
 */
using System.ComponentModel;

namespace CommonLightweightUtils.PropertyChanged
{
    public class PropertyValueChangedEventArgs<T> : PropertyChangedEventArgs, IPropertyValueChangedEventArgs<T>
    {
        public PropertyValueChangedEventArgs(string propertyName, T oldValue, T newValue) : base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public virtual T OldValue { get; }
        public virtual T NewValue { get; }

        object IPropertyValueChangedEventArgs.OldValue => OldValue;
        object IPropertyValueChangedEventArgs.NewValue => NewValue;
    }
}
