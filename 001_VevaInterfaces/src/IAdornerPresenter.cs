/*
 * Contract for an element that presents adornments for an IExtensible, exposing WPF layout calls,
 * a transform, visibility and child hosting.
 */
namespace VevaInterfaces
{
    using System.Windows;
    using System.Windows.Media;

    public interface IAdornerPresenter
    {
        IExtensible AdornedElement { get; }

        void InvalidateMeasure();

        void InvalidateArrange();

        void Measure(Size availableSize);

        void Arrange(Rect finalRect);

        Transform RenderTransform { get; set; }

        Visibility Visibility { get; set; }

        void SetValue(DependencyProperty dp, object value);

        /// <summary>
        /// Angle is read-only here, while the adorned IExtensible's Angle is settable.
        /// </summary>
        double Angle { get; }

        Rect GetOutputRectangle();

        void AddChild(UIElement child);

        void OnRemoved();
    }
}
