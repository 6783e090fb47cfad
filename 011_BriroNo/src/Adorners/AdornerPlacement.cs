using System;
using System.Windows;
using System.Windows.Controls;

namespace BriroNo.Adorners
{
    /// <summary>
    /// Decides where an adorner goes inside its presenter.
    /// </summary>
    public abstract class AdornerPlacement
    {
        /// <summary>
        /// Gives the adorner the whole area of the adorned element.
        /// </summary>
        public static readonly AdornerPlacement FillContent = new FillContentPlacement();

        public abstract void Arrange(Panel presenter, UIElement adorner, Size adornedElementSize);

        private sealed class FillContentPlacement : AdornerPlacement
        {
            public override void Arrange(Panel presenter, UIElement adorner, Size adornedElementSize)
            {
                adorner.Arrange(new Rect(adornedElementSize));
            }
        }
    }

    /// <summary>
    /// A horizontal and a vertical alignment on the adorned element.
    /// </summary>
    public struct PlacementAlignment
    {
        public static readonly PlacementAlignment Center = new PlacementAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);

        public PlacementAlignment(HorizontalAlignment horizontal, VerticalAlignment vertical)
        {
            Horizontal = horizontal;
            Vertical = vertical;
        }

        public HorizontalAlignment Horizontal { get; }

        public VerticalAlignment Vertical { get; }
    }

    /// <summary>
    /// Places an adorner at an alignment point of the adorned element (left/top edge, centre or
    /// right/bottom edge), centred on that point for a centre alignment, then moves it by the
    /// offset provider's vector and by XOffset and YOffset. Its width is WidthOffset plus
    /// WidthRelativeToContentWidth times the adorner's own desired width, or that desired width
    /// when both are 0; the height likewise.
    /// </summary>
    public class RelativePlacement : AdornerPlacement
    {
        private readonly HorizontalAlignment _horizontal;
        private readonly VerticalAlignment _vertical;
        private readonly Func<Vector> _offsetProvider;

        public RelativePlacement() : this(HorizontalAlignment.Left, VerticalAlignment.Top, null)
        {
        }

        public RelativePlacement(HorizontalAlignment horizontal, VerticalAlignment vertical, Func<Vector> offsetProvider)
        {
            _horizontal = horizontal;
            _vertical = vertical;
            _offsetProvider = offsetProvider;
        }

        public double XOffset { get; set; }
        public double YOffset { get; set; }
        public double WidthOffset { get; set; }
        public double HeightOffset { get; set; }
        public double WidthRelativeToContentWidth { get; set; }
        public double HeightRelativeToContentHeight { get; set; }

        /// <summary>
        /// Runs before each position calculation, so offsets can follow the current state.
        /// </summary>
        public Action OnBeforeCalcPosition { get; set; }

        public override void Arrange(Panel presenter, UIElement adorner, Size adornedElementSize)
        {
            OnBeforeCalcPosition?.Invoke();
            var width = Length(WidthOffset, WidthRelativeToContentWidth, adorner.DesiredSize.Width);
            var height = Length(HeightOffset, HeightRelativeToContentHeight, adorner.DesiredSize.Height);
            var x = Position((int)_horizontal, adornedElementSize.Width, width);
            var y = Position((int)_vertical, adornedElementSize.Height, height);
            var offset = _offsetProvider?.Invoke() ?? new Vector();
            adorner.Arrange(new Rect(x + offset.X + XOffset, y + offset.Y + YOffset, width, height));
        }

        private static double Length(double offset, double relative, double desired)
        {
            return offset == 0 && relative == 0 ? desired : Math.Max(0, offset + relative * desired);
        }

        // Alignment values: 0 left/top, 1 centre, 2 right/bottom, 3 stretch (placed like left/top).
        private static double Position(int alignment, double available, double length)
        {
            switch (alignment)
            {
                case 1: return (available - length) / 2;
                case 2: return available - length;
                default: return 0;
            }
        }
    }
}
