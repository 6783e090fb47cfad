/*
 * Event data for a selection change, holding the new and the previous selected items.
 */
namespace VevaInterfaces.Services
{
    using System;
    using System.Collections.Generic;

    public class SelectedItemsEventArgs : EventArgs
    {
        /// <summary>
        /// Both collections are stored as passed, with no null check.
        /// </summary>
        public SelectedItemsEventArgs(ICollection<ISelectable> items, ICollection<ISelectable> previousItems)
        {
            PreviousItems = previousItems;
            Items = items;
        }

        public ICollection<ISelectable> PreviousItems { get; }

        public ICollection<ISelectable> Items { get; }
    }
}
