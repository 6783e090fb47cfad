/*
 * Delegate for handlers that receive a sender and ItemPropertyChangedEventArgs.
 */
namespace MileDex.WPF.ObservableCollections
{
    public delegate void ItemPropertyChangedEventHandler(object sender, ItemPropertyChangedEventArgs e);

}
