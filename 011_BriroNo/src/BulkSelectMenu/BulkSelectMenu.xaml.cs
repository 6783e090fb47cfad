/*
 * A list control that highlights, rather than selects, the item under the mouse and every item
 * above it, and keeps the highlighted count as a string in HighlightedItemsCount; BulkActionName
 * is a second string property for binding. Its containers are BulkSelectMenuItem instances, whose
 * mouse handlers are attached on creation and removed on clearing. Leaving an item sets the count
 * back to "0" and clears every highlight.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BriroNo.BulkSelectMenu
{
    /// <summary>
    /// Interaction logic for BulkSelectMenu.xaml
    /// </summary>
    public partial class BulkSelectMenu
    {
        public static readonly DependencyProperty BulkActionNameProperty = DependencyProperty.Register(
            nameof(BulkActionName), typeof(string),
            typeof(BulkSelectMenu), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty HighlightedItemsCountProperty = DependencyProperty.Register(
            nameof(HighlightedItemsCount), typeof(string),
            typeof(BulkSelectMenu), new PropertyMetadata("0"));

        #region Properties

        public string BulkActionName
        {
            get => (string)GetValue(BulkActionNameProperty);
            set => SetValue(BulkActionNameProperty, value);
        }

        public string HighlightedItemsCount
        {
            get => (string)GetValue(HighlightedItemsCountProperty);
            set => SetValue(HighlightedItemsCountProperty, value);
        }

        #endregion

        #region Construction

        public BulkSelectMenu()
        {
            InitializeComponent();
        }

        #endregion

        protected override DependencyObject GetContainerForItemOverride()
        {
            var container = new BulkSelectMenuItem();
            container.PreviewMouseMove  += ContainerOnPreviewMouseMove;
            container.MouseLeave        += ContainerOnMouseLeave;
            return container;
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            var itemControl = (BulkSelectMenuItem)element;
            itemControl.PreviewMouseMove    -= ContainerOnPreviewMouseMove;
            itemControl.MouseLeave          -= ContainerOnMouseLeave;
        }

        private void ContainerOnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            var menuItem = (BulkSelectMenuItem)sender;

            // The flag stays true until the loop passes the hovered container, so that item is
            // counted and highlighted and every later one is not. Example: hovering the second of
            // four items highlights the first two and gives the count 2.
            var isHighlighted = true;
            var counter = 0;
            foreach (var i in Items)
            {
                if (isHighlighted)
                    counter++;

                // The cast holds because GetContainerForItemOverride makes every container a
                // BulkSelectMenuItem.
                var currItem = (BulkSelectMenuItem)ItemContainerGenerator.ContainerFromItem(i);
                currItem.IsHighlighted = isHighlighted;

                if (Equals(currItem, menuItem))
                    isHighlighted = false;
            }

            HighlightedItemsCount = counter.ToString();
        }

        private void ContainerOnMouseLeave(object sender, MouseEventArgs e)
        {
            HighlightedItemsCount = "0";
            foreach (var i in Items)
                ((BulkSelectMenuItem)ItemContainerGenerator.ContainerFromItem(i)).IsHighlighted = false;
        }
    }
}
