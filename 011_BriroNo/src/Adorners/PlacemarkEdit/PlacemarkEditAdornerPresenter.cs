/*
 * Lays out the placemark editing controls on the map as a WPF panel. Each child carries an
 * attached placement that decides where it goes during arrange, while the panel sizes itself to
 * the placemark. Callers set a child's placement and add it with AddChild, and the
 * IAdornerPresenter members pass layout, transform and visibility calls straight to the panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VevaInterfaces;
using VevaInterfaces.Services;
using MileDex;
using MileDex.Properties;
using VevaViewModels.Domain;

namespace BriroNo.Adorners.PlacemarkEdit
{
    public sealed class PlacemarkEditAdornerPresenter : Panel, IAdornerPresenter
    {
        /// <summary>
        /// A child with no placement set gets FillContent, and AffectsParentMeasure makes any
        /// change re-measure this panel.
        /// </summary>
        public static readonly DependencyProperty PlacementProperty =
            DependencyProperty.RegisterAttached(SysUtils.GetDependencyPropertyShortName("PlacementProperty"),
                typeof(AdornerPlacement), typeof(PlacemarkEditAdornerPresenter),
                new FrameworkPropertyMetadata(AdornerPlacement.FillContent
                    , FrameworkPropertyMetadataOptions.AffectsParentMeasure));


        private readonly PlacemarkViewModel _adornedElement;

        public IExtensible AdornedElement => _adornedElement;

        public IMapService MapService { get; }

        /// <summary>
        /// Reads and writes the placemark's own angle.
        /// </summary>
        public double Angle
        {
            get => AdornedElement.Angle;
            set => AdornedElement.Angle = value;
        }

        public PlacemarkEditAdornerPresenter([NotNull] PlacemarkViewModel adornedElement)
        {
            if (adornedElement is null) throw new ArgumentNullException(nameof(adornedElement));
            MapService = adornedElement.MapService ?? throw new ArgumentNullException(nameof(MapService));
            _adornedElement = adornedElement;
        }

        public Rect GetOutputRectangle()
        {
            return AdornedElement.GetOutputRectangle(MapService.Heading, MapService.CenterScale, MapService.ProjectToViewport);
        }

        public void AddChild(UIElement child)
        {
            this.Children.Add(child);
        }

        /// <summary>
        /// Has nothing to release.
        /// </summary>
        public void OnRemoved()
        {
        }


        /// <summary>
        /// Children are measured with unlimited space so each reports its own desired size, while
        /// the panel takes the placemark's width and height.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            if (AdornedElement is object)
            {
                foreach (object internalChild in InternalChildren)
                    (internalChild as UIElement)?.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                return new Size(AdornedElement.Width, AdornedElement.Height);
            }

            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// Each child is arranged by its own placement against the full final size, which is
        /// returned unchanged.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement adorner in InternalChildren)
                GetPlacement(adorner).Arrange(this, adorner, finalSize);

            return finalSize;
        }

        public AdornerPlacement GetPlacement(UIElement adorner)
        {
            if (adorner is null) throw new ArgumentNullException(nameof(adorner));
            return (AdornerPlacement)adorner.GetValue(PlacementProperty);
        }

        public void SetPlacement(UIElement adorner, AdornerPlacement placement)
        {
            if (adorner is null) throw new ArgumentNullException(nameof(adorner));
            if (placement is null) throw new ArgumentNullException(nameof(placement));

            adorner.SetValue(PlacementProperty, placement);
        }

        #region IAdornerPresenter implementation

        /// <summary>
        /// These explicit members forward straight to the Panel base, so the presenter can be
        /// driven through IAdornerPresenter.
        /// </summary>
        void IAdornerPresenter.InvalidateMeasure()
        {
            base.InvalidateMeasure();
        }

        void IAdornerPresenter.InvalidateArrange()
        {
            base.InvalidateArrange();
        }

        void IAdornerPresenter.Measure(Size availableSize)
        {
            base.Measure(availableSize);
        }

        void IAdornerPresenter.Arrange(Rect finalRect)
        {
            base.Arrange(finalRect);
        }

        Transform IAdornerPresenter.RenderTransform
        {
            get => RenderTransform;
            set => RenderTransform = value;
        }

        Visibility IAdornerPresenter.Visibility
        {
            get => Visibility;
            set => Visibility = value;
        }

        void IAdornerPresenter.SetValue(DependencyProperty dp, object value)
        {
            SetValue(dp, value);
        }

        #endregion
    }
}
