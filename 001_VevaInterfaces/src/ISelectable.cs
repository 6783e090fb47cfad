/*
 * Selection contract with a settable selected flag, singular and plural type names, and context
 * menu items.
 */
namespace VevaInterfaces
{
    using System.Collections.Generic;

    public interface ISelectable
    {
        bool IsSelected { get; set; }

        string SelectableTypeNameSingular { get; }

        string SelectableTypeNamePlural { get; }

        IEnumerable<IMenuItem> GetContextMenuItems();
    }
}
