using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace MileDex.WPF
{
    /// <summary>
    /// The arrow on a sorted list column's header: up for ascending, down for descending.
    /// </summary>
    public class ListHeaderSortAdorner : Adorner
    {
        private static readonly Geometry AscendingGeometry = Geometry.Parse("M 0 4 L 3.5 0 L 7 4 Z");
        private static readonly Geometry DescendingGeometry = Geometry.Parse("M 0 0 L 3.5 4 L 7 0 Z");
        private readonly ListSortDirection _direction;

        public ListHeaderSortAdorner(UIElement header, ListSortDirection direction) : base(header)
        {
            _direction = direction;
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (AdornedElement.RenderSize.Width < 20)
                return;

            // Centred at the top of the header.
            drawingContext.PushTransform(new TranslateTransform((AdornedElement.RenderSize.Width - 7) / 2, 1));
            drawingContext.DrawGeometry(Brushes.Gray, null, _direction == ListSortDirection.Ascending ? AscendingGeometry : DescendingGeometry);
            drawingContext.Pop();
        }
    }
}
