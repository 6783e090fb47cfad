using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MileDex;
using VevaInterfaces;

namespace BriroNo.Adorners
{
    /// <summary>
    /// Holds the adorners of one map element and arranges each by its placement.
    /// </summary>
    public class AdornerPresenter : Panel, IAdornerPresenter
    {
        public static readonly DependencyProperty PlacementProperty =
            DependencyProperty.RegisterAttached(SysUtils.GetDependencyPropertyShortName("PlacementProperty"),
                typeof(AdornerPlacement), typeof(AdornerPresenter),
                new FrameworkPropertyMetadata(AdornerPlacement.FillContent, FrameworkPropertyMetadataOptions.AffectsParentArrange));

        public AdornerPresenter(IExtensible adornedElement)
        {
            SetAdornedElement(adornedElement);
        }

        public IExtensible AdornedElement { get; private set; }

        public double Angle => AdornedElement.Angle;

        public static AdornerPlacement GetPlacement(UIElement adorner) => (AdornerPlacement)adorner.GetValue(PlacementProperty);

        public static void SetPlacement(UIElement adorner, AdornerPlacement placement) => adorner.SetValue(PlacementProperty, placement);

        public void SetAdornedElement(IExtensible adornedElement)
        {
            AdornedElement = adornedElement ?? throw new ArgumentNullException(nameof(adornedElement));
            InvalidateMeasure();
        }

        public Rect GetOutputRectangle()
        {
            var map = AdornedElement.MapService;
            return AdornedElement.GetOutputRectangle(map.Heading, map.CenterScale, map.ProjectToViewport);
        }

        public void AddChild(UIElement child) => Children.Add(child);

        public void OnRemoved() => Children.Clear();

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in InternalChildren)
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return new Size(AdornedElement.Width, AdornedElement.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement adorner in InternalChildren)
                GetPlacement(adorner).Arrange(this, adorner, finalSize);
            return finalSize;
        }

        void IAdornerPresenter.SetValue(DependencyProperty dp, object value) => SetValue(dp, value);
    }
}
