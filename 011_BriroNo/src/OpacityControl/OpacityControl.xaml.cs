/*
 * A ribbon popup button that edits an opacity value. Its small image is redrawn from a base
 * picture, a triangle in the overlay colour at the current opacity and a border. This happens on
 * load and whenever either property changes. Opening the popup stores the current value. Hovering
 * or clicking a button inside sets the value to that button's own Opacity. Closing raises a
 * bubbling SubmittedOpacityChange carrying the old and new values, but only if they differ. Escape
 * and Reset return to the stored value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MileDex;
using MileDex.WPF.Converters;
using PopupButton = ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton;

namespace BriroNo.OpacityControl
{
    public partial class OpacityControl
    {
        /// <summary>
        /// Bubbles, so parent elements can handle submissions from any contained opacity control.
        /// </summary>
        public static RoutedEvent SubmittedOpacityChangeEvent =
            EventManager.RegisterRoutedEvent(nameof(OpacityControl.SubmittedOpacityChange), RoutingStrategy.Bubble,
                typeof(ValueChangedEventHandler<double>), typeof(OpacityControl));

        /// <summary>
        /// Defaults to 0.5 and binds two-way by default. Each change redraws the button image.
        /// </summary>
        public static readonly DependencyProperty OpacityValueProperty =
            DependencyProperty.Register(MileDex.SysUtils.GetDependencyPropertyShortName(
                    nameof(OpacityValueProperty)), typeof(double), typeof(OpacityControl),
                new FrameworkPropertyMetadata(0.5, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (o, e) => ((OpacityControl)o).RedrawPopupButtonImageSource()));

        /// <summary>
        /// Defaults to yellow. A change recolours the triangle.
        /// </summary>
        public static readonly DependencyProperty OverlayBrushProperty =
            DependencyProperty.Register(MileDex.SysUtils.GetDependencyPropertyShortName(
                    nameof(OverlayBrushProperty)), typeof(SolidColorBrush), typeof(OpacityControl),
                new FrameworkPropertyMetadata(Brushes.Yellow, (o, e) => ((OpacityControl)o).RedrawPopupButtonImageSource()));

        /// <summary>
        /// Value captured when the popup opens. Escape and Reset return to it, and closing the
        /// popup compares against it. NaN until the popup first opens.
        /// </summary>
        private double _initialOpacityValue = double.NaN;

        /// <summary>
        /// Handlers are kept in the routed event system instead of a delegate field.
        /// </summary>
        [System.ComponentModel.Description(
             "Raised if the OpacityValue property is changed either programmatically or through the user interface.")]
        public event ValueChangedEventHandler<double> SubmittedOpacityChange
        {
            add => AddHandler(SubmittedOpacityChangeEvent, value);
            remove => RemoveHandler(SubmittedOpacityChangeEvent, value);
        }

        public double OpacityValue
        {
            get => (double)GetValue(OpacityValueProperty);
            set => SetValue(OpacityValueProperty, value);
        }

        public SolidColorBrush OverlayBrush
        {
            get => (SolidColorBrush)GetValue(OverlayBrushProperty);
            set => SetValue(OverlayBrushProperty, value);
        }

        /// <summary>
        /// Only the context menu check reads it. The constructor sets it to true.
        /// </summary>
        public bool AllowReset { private get; set; }

        public OpacityControl()
        {
            AllowReset = true;
            InitializeComponent();
        }

        private void OnLoaded(object sender, EventArgs e)
        {
            RedrawPopupButtonImageSource();
        }

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            // A click applies the button's opacity through the hover path, then closes the popup.
            OnMouseEnter(sender, null);
            PopupOpacityButton.IsPopupOpen = false;
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            // Each button's own Opacity property is the value it offers, so hovering previews it
            // live.
            if (sender is Button button)
            {
                OpacityValue = button.Opacity;
            }
        }

        private void CheckAndSubmitOpacityChange(double initialOpacityValue, double newValue)
        {
            // Nothing is raised for equal values. Example: 0.5 to 0.5 raises nothing, while 0.5 to
            // 0.75 raises old 0.5 and new 0.75. A NaN difference also compares false, so nothing
            // is raised.
            if (!(Math.Abs(initialOpacityValue - newValue) > double.Epsilon))
            {
                return;
            }
            
            ValueChangedEventArgs<double> ea = new ValueChangedEventArgs<double>(SubmittedOpacityChangeEvent, initialOpacityValue, newValue)
            {
                Source = this
            };
            RaiseEvent(ea);
        }
        
        private void OnPopupColorButtonPreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Return keeps the current value; it needs no action here.
                case Key.Return:
                    break;
                case Key.Escape:
                    // Escape puts back the opening value, once one was taken. A close that follows
                    // then finds no difference and submits nothing.
                    if (!double.IsNaN(_initialOpacityValue))
                        OpacityValue = _initialOpacityValue;
                    break;
                default:
                    break;
            }
        }

        private void OnPopupOpacityButtonPopupOpening(object sender, ActiproSoftware.Windows.CancelRoutedEventArgs cancelRoutedEventArgs)
        {
            // Taken at each opening, so Escape, Reset and the close comparison all refer to this
            // popup session.
            _initialOpacityValue = OpacityValue;
        }

        private void OnPopupOpacityButtonPopupClosed(object sender, RoutedEventArgs e)
        {
            CheckAndSubmitOpacityChange(_initialOpacityValue, OpacityValue);
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            // The context menu, which offers Reset, appears only when reset is allowed and the
            // control is enabled. Otherwise the event is marked handled so no menu opens.
            if (AllowReset && IsEnabled)
            {
                base.OnContextMenuOpening(e);
            }
            else
            {
                e.Handled = true;
            }
        }

        private void OnReset(object sender, RoutedEventArgs e)
        {
            // Reset goes back to the value captured at the last popup opening, not to the 0.5
            // default. Before any opening there is nothing to go back to.
            if (!double.IsNaN(_initialOpacityValue))
                Update(_initialOpacityValue);
        }

        /// <summary>
        /// The property callback redraws only on an actual change, so the explicit redraw also
        /// covers an unchanged value.
        /// </summary>
        private void Update(double opacity)
        {
            OpacityValue = opacity;
            RedrawPopupButtonImageSource();
        }

        /// <summary>
        /// Builds a fresh 16 by 16 image on each call.
        /// </summary>
        private void RedrawPopupButtonImageSource()
        {
            var baseImageSource = new BitmapImage(
                new Uri(
                    "pack://application:,,,/BriroNo;component/OpacityControl/OpacityPopupButtonImage.png",
                    UriKind.Absolute));

            // The border colour comes from black run through the theme converter.
            GeometryDrawing borderDrawing 
                = new GeometryDrawing
                {
                    Brush = null,
                    Pen = new Pen(ThemeInvertedConverter.GetConvertedBrush(Brushes.Black, false), 1.0),
                    Geometry = new RectangleGeometry(new Rect(0.0, 0.0, 16.0, 16.0))
                };
            
            // Top-left, top-right and bottom-right corners. The closed figure fills the
            // upper-right half of the square.
            Point[] points = {new Point(0.0, 0.0), new Point(16.0, 0.0), new Point(16.0, 16.0)};
            
            StreamGeometry triangle = new StreamGeometry();
            using (StreamGeometryContext sgc = triangle.Open())
            {
                sgc.BeginFigure(points[0], true, true);
                sgc.PolyLineTo(points, false, false);
            }
            
            GeometryDrawing overlayDrawing = new GeometryDrawing
            {
                Brush = new SolidColorBrush(OverlayBrush?.Color ?? Colors.Transparent)
                {
                    Opacity = OpacityValue
                },
                Pen = null,
                Geometry = triangle
            };

            Rect bounds = new Rect(0.0, 0.0, 16.0, 16.0);
            
            // Drawn in order: base image, then the overlay, then the border on top.
            DrawingGroup drawingGroup = new DrawingGroup();
            drawingGroup.Children.Add(new ImageDrawing(baseImageSource, bounds));
            drawingGroup.Children.Add(overlayDrawing);
            drawingGroup.Children.Add(borderDrawing);

            PopupOpacityButton.ImageSourceSmall = new DrawingImage(drawingGroup);
        }
    }
}
