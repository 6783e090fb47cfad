using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace UserControls
{
    /// <summary>
    /// A splitter between grid columns that can collapse the column before it and bring it back;
    /// double-clicking it toggles.
    /// </summary>
    public class CollapsableGridSplitter : GridSplitter
    {
        private GridLength _expandedWidth;

        public CollapsableGridSplitter()
        {
            Width = 5;
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Stretch;
            ResizeDirection = GridResizeDirection.Columns;
            ResizeBehavior = GridResizeBehavior.PreviousAndNext;
        }

        public bool IsCollapsed { get; private set; }

        private ColumnDefinition PreviousColumn
            => Parent is Grid grid && Grid.GetColumn(this) > 0 ? grid.ColumnDefinitions[Grid.GetColumn(this) - 1] : null;

        /// <summary>
        /// Collapses the column before the splitter, remembering its width.
        /// </summary>
        public void GridSplitterButtonChecked(object sender, RoutedEventArgs e)
        {
            var column = PreviousColumn;
            if (IsCollapsed || column == null)
                return;

            _expandedWidth = column.Width;
            column.Width = new GridLength(0);
            IsCollapsed = true;
        }

        /// <summary>
        /// Gives the collapsed column its width back.
        /// </summary>
        public void GridSplitterButtonUnchecked(object sender, RoutedEventArgs e)
        {
            var column = PreviousColumn;
            if (!IsCollapsed || column == null)
                return;

            column.Width = _expandedWidth;
            IsCollapsed = false;
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (IsCollapsed)
                GridSplitterButtonUnchecked(this, e);
            else
                GridSplitterButtonChecked(this, e);
        }
    }
}
