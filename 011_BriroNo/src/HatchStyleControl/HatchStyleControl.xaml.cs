using ActiproSoftware.Windows;
using ActiproSoftware.Windows.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using VevaInterfaces.VevaTypes;
using MileDex;
using MileDex.WPF.Converters;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BriroNo.HatchStyleControl
{
    /// <summary>
    /// Interaction logic for HatchStyleControl.xaml
    /// </summary>
    public sealed partial class HatchStyleControl : UserControl
    {
        /// <summary>
        /// The first value the property receives, kept as the target for Reset; null until the
        /// property first changes.
        /// </summary>
        private VevaHatchStyle? _initialHatchStyle = null;

        /// <summary>
        /// Theme-adjusted black, used as both outline and hatch colour in the gallery and in the
        /// button icon.
        /// </summary>
        private readonly SolidColorBrush _drawBrush = ThemeInvertedConverter.GetConvertedBrush(Brushes.Black, freeze: false);

        /// <summary>
        /// list of all <see cref="VevaHatchStyle" />s
        /// </summary>
        public Array HatchStyles => Enum.GetValues(typeof(VevaHatchStyle));

        /// <summary>
        /// gets or sets the hatch style. Dependency property which can be bound.
        /// </summary>
        public static readonly DependencyProperty HatchStyleProperty
            = DependencyProperty.Register(SysUtils.GetDependencyPropertyShortName(nameof(HatchStyleProperty)),
                typeof(VevaHatchStyle), typeof(HatchStyleControl),
                new FrameworkPropertyMetadata(VevaHatchStyle.None, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnHatchStyleChanged));

        private static void OnHatchStyleChanged(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            var c = dObj as HatchStyleControl;
            if (c is null)
                return;

            var newValue = (VevaHatchStyle)e.NewValue;
            // Records only the first change; later assignments, including ones made by Reset,
            // never replace the reset target.
            if (c._initialHatchStyle is null)
            {
                c._initialHatchStyle = newValue;
            }

            // A change by binding or Reset shows in the button's icon too.
            c.RedrawPopupButtonImageSource();
        }

        /// <summary>
        /// gets or sets the hatch style
        /// </summary>
        public VevaHatchStyle HatchStyle
        {
            get { return (VevaHatchStyle)GetValue(HatchStyleProperty); }
            set { SetValue(HatchStyleProperty, value); }
        }

        /// <summary>
        /// gets or sets a value if the reset functionality is available
        /// </summary>
        public bool AllowReset { private get; set; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="HatchStyleControl" /> class.
        /// </summary>
        public HatchStyleControl()
        {
            HorizontalAlignment = HorizontalAlignment.Left;
            InitializeComponent();
        }

        private void OnLoaded(object sender, EventArgs e)
        {
            RedrawPopupButtonImageSource();
        }

        /// <summary>
        /// occurs prior the context menu appearing
        /// </summary>
        /// <param name="e"></param>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            // Suppresses the reset menu entirely when reset is disallowed or the control is
            // disabled.
            if (AllowReset && IsEnabled)
                base.OnContextMenuOpening(e);
            else
                e.Handled = true;
        }

        /// <summary>
        /// occurs on drawing of a gallery item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCustomDrawHatchStyleGalleryItem(object sender, CustomDrawElementCustomDrawEventArgs e)
        {
            var hatchStyle = (VevaHatchStyle)e.Element.DataContext;

            var borderThickness = 1;
            var borderPen = new Pen(_drawBrush, borderThickness);

            // None is drawn as an outlined, unfilled rectangle.
            var brush = hatchStyle == VevaHatchStyle.None ? null : SysUtils.CreateFrozenHatchBrush(hatchStyle, _drawBrush.Color);

            // Matches the MinWidth and MinHeight of the CustomDrawElement in the gallery template.
            var size = new Size(95, 21);

            var r = new Rect(new Point(0, 0), size);
            e.DrawingContext.DrawRectangle(brush, borderPen, r);
        }

        /// <summary>
        /// occurs on clicking on the reset button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnReset(object sender, ExecuteRoutedEventArgs e)
        {
            // With no recorded initial value, reset falls back to None.
            HatchStyle = _initialHatchStyle ?? VevaHatchStyle.None;
        }

        private void OnItemChanged(object sender, ObjectPropertyChangedRoutedEventArgs e)
        {
            var newHatchStyle = (VevaHatchStyle)e.NewValue;

            // Writes back only on a real change, since the gallery's SelectedItem is bound one-way
            // and the two-way bound HatchStyle would otherwise be set again needlessly.
            if (!newHatchStyle.Equals(HatchStyle))
                HatchStyle = newHatchStyle;

            RedrawPopupButtonImageSource();
        }

        /// <summary>
        /// Builds a 16x16 preview of the current style as the popup button's small image; None
        /// gives an empty outlined square.
        /// </summary>
        private void RedrawPopupButtonImageSource()
        {
            var borderThickness = 1;
            var borderPen = new Pen(_drawBrush, borderThickness);

            var fillBrush = HatchStyle == VevaHatchStyle.None ? null : SysUtils.CreateFrozenHatchBrush(HatchStyle, _drawBrush.Color);

            var size = new Size(16, 16);
            var rect = new Rect(new Point(0, 0), size);

            var geometry = new RectangleGeometry(rect);
            var geometryDrawing = new GeometryDrawing(fillBrush, borderPen, geometry);

            PopupHatchStyleButton.ImageSourceSmall = new DrawingImage(geometryDrawing);
        }
    }
}
