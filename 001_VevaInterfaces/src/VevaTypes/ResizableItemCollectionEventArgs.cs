/*
 * Event data carrying a collection of extensible items; it is the argument type of the extension
 * manager's invalidation event.
 */
namespace VevaInterfaces.VevaTypes
{
    using System;
    using System.Collections.Generic;

    public class ResizableItemCollectionEventArgs : EventArgs
    {
        public ResizableItemCollectionEventArgs(ICollection<IExtensible> items)
        {
            Items = items;
        }

        public ICollection<IExtensible> Items { get; }
    }
}
