namespace VevaInterfaces
{
    using System.Collections.Generic;
    using System.Windows.Input;

    /// <summary>
    /// Menu entry contract covering header, icon, checked state, command and nested items, with
    /// flags for submenu and group-header entries.
    /// </summary>
    public interface IMenuItem
    {
        string Header { get; }

        object IconResource { get; }

        bool IsChecked { get; set; }

        ICommand Command { get; }
        
        IEnumerable<IMenuItem> SubMenuItems { get; }

        bool IsSubMenu { get; }

        bool IsGroupHeader { get; }
    }
}
