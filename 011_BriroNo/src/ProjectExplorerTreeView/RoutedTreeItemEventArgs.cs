using System;
using System.Windows;

namespace BriroNo.ProjectExplorerTreeView
{
    /// <summary>
    /// Carries the new and old tree items with the routed event that raised them.
    /// </summary>
    public class RoutedTreeItemEventArgs<TClass> : EventArgs where TClass : class
    {
        /// <summary>
        /// Argument order is new item before old item, but the properties are declared old before
        /// new.
        /// </summary>
        public RoutedTreeItemEventArgs(RoutedEvent e, TClass newItem, TClass oldItem)
        {
            RoutedEvent = e;
            NewItem = newItem;
            OldItem = oldItem;
        }

        /// <summary>
        /// Tells handlers which routed event produced these arguments.
        /// </summary>
        public RoutedEvent RoutedEvent { get; private set; }

        /// <summary>
        /// Gets the old selected item (valid for SelectedItemChanged event)
        /// </summary>
        public TClass OldItem { get; private set; }

        /// <summary>
        /// Gets the new selected item (valid for SelectedItemChanged event)
        /// </summary>
        public TClass NewItem { get; private set; }
    }

    public delegate void RoutedTreeItemEventHandler<T>(object sender, RoutedTreeItemEventArgs<T> e) where T : class;
}
