/*
 * A list item with an extra boolean IsHighlighted property, false by default, which BulkSelectMenu
 * sets while the mouse moves over it, apart from the item's selection.
 */
using System.Windows;
using System.Windows.Controls;
using MileDex;

namespace BriroNo.BulkSelectMenu
{
    public class BulkSelectMenuItem : ListBoxItem
    {
        /// <summary>
        /// Registered as an attached property, under a name that
        /// SysUtils.GetDependencyPropertyShortName computes from the field name.
        /// </summary>
        public static readonly DependencyProperty IsHighlightedProperty =
                DependencyProperty.RegisterAttached(
                    SysUtils.GetDependencyPropertyShortName(nameof(IsHighlightedProperty)),
                    typeof(bool),
                    typeof(BulkSelectMenuItem),
                    new FrameworkPropertyMetadata(false));

        public bool IsHighlighted
        {
            get => (bool)GetValue(IsHighlightedProperty);
            set => SetValue(IsHighlightedProperty, value);
        }
    }
}
