/*
 * A multi-select list box whose selection follows the mouse: moving over an item selects it and
 * every item before it, and leaving any item clears the selection. Each container gets its mouse
 * handlers when it is created and loses them when it is cleared.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BriroNo.BulkSelectListBox
{
    public class BulkSelectListBox : ListBox
    {
        #region Construction

        public BulkSelectListBox()
        {
            SelectionMode = SelectionMode.Multiple;
            // Every item keeps its container, which the hover handler looks up.
            VirtualizingPanel.SetIsVirtualizing(this, false);
        }

        #endregion

        protected override DependencyObject GetContainerForItemOverride()
        {
            var container = (ListBoxItem)base.GetContainerForItemOverride();
            container.PreviewMouseMove  += ContainerOnPreviewMouseMove;
            container.MouseLeave        += ContainerOnMouseLeave;
            return container;
        }

        private void ContainerOnMouseLeave(object sender, MouseEventArgs e)
        {
            SelectedItems.Clear();
        }

        private void ContainerOnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Example: moving over the third item (index 2) selects indexes 0 to 2 and deselects
            // the rest. Items.IndexOf returns the first match, so a duplicate item is judged by
            // the index of its first occurrence.
            var itemIndex = ItemContainerGenerator.IndexFromContainer((DependencyObject)sender);
            foreach (var i in Items)
                ((ListBoxItem)ItemContainerGenerator.ContainerFromItem(i)).IsSelected = Items.IndexOf(i) <= itemIndex;
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            var itemControl = (ListBoxItem)element;
            itemControl.PreviewMouseMove -= ContainerOnPreviewMouseMove;
            itemControl.MouseLeave -= ContainerOnMouseLeave;
        }
    }
}
