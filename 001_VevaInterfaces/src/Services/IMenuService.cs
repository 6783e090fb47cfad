/*
 * Declares how to show a context menu of menu item models at a placement element, and how to read
 * whether one is open.
 */
using System.Collections.Generic;
using System.Windows;

namespace VevaInterfaces.Services
{
    public interface IMenuService
    {
        bool ShowContextMenu(UIElement placementTarget, IEnumerable<IMenuItem> menuItemViewModels);

        bool IsContextMenuOpen { get; }

        Point ContextMenuMousePos { get; }

    }
}
