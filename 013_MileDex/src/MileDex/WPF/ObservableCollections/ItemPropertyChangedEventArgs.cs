/*
 * Carries the changed item along with the property name, so a handler learns which object raised
 * the change.
 */
namespace MileDex.WPF.ObservableCollections
{
    using System.ComponentModel;

    public class ItemPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        public object Item { get; }

        public ItemPropertyChangedEventArgs(object item, string propertyName)
            : base(propertyName)
        {
            Item = item;
        }
    }
}
