using ActiproSoftware.Windows;
using ActiproSoftware.Windows.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using DalbelixInterfaces.DalbelixTypes;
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
        private DalbelixHatchStyle? _initialHatchStyle = null;

        /// <summary>
        /// Theme-adjusted black, used as both outline and hatch colour in the gallery and in the
        /// button icon.
        /// </summary>
        private readonly SolidColorBrush _drawBrush = ThemeInvertedConverter.GetConvertedBrush(Brushes.Black, isRequestForFrozenBrush: false);

        /// <summary>
        /// list of all <see cref="DalbelixHatchStyle" />s
        /// </summary>
        public Array HatchStyles => Enum.GetValues(typeof(DalbelixHatchStyle));

        /// <summary>
        /// gets or sets the hatch style. Dependency property which can be bound.
        /// </summary>
        public static readonly DependencyProperty HatchStyleProperty
            = DependencyProperty.Register(SysUtils.GetDependencyPropertyShortName(nameof(HatchStyleProperty)),
                typeof(DalbelixHatchStyle), typeof(HatchStyleControl),
                new FrameworkPropertyMetadata(DalbelixHatchStyle.Invalid, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnHatchStyleChanged));

        private static void OnHatchStyleChanged(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            var c = dObj as HatchStyleControl;
            if (c is null)
                return;

            var newValue = (DalbelixHatchStyle)e.NewValue;
            // Records only the first change; later assignments, including ones made by Reset,
            // never replace the reset target.
            if (c._initialHatchStyle is null)
            {
                c._initialHatchStyle = newValue;
            }
        }

        /// <summary>
        /// gets or sets the hatch style
        /// </summary>
        public DalbelixHatchStyle HatchStyle
        {
            get { return (DalbelixHatchStyle)GetValue(HatchStyleProperty); }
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
            var dalbelixHatchStyle = (DalbelixHatchStyle)e.Element.DataContext;

            var borderThickness = 1;
            var borderPen = new Pen(_drawBrush, borderThickness);

            // Invalid is drawn as an outlined, unfilled rectangle.
            var brush = dalbelixHatchStyle == DalbelixHatchStyle.Invalid ? null : SysUtils.CreateFrozenHatchBrush(dalbelixHatchStyle, _drawBrush.Color);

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
            // With no recorded initial value, reset falls back to Invalid.
            HatchStyle = _initialHatchStyle ?? DalbelixHatchStyle.Invalid;
        }

        private void OnItemChanged(object sender, ObjectPropertyChangedRoutedEventArgs e)
        {
            var newHatchStyle = (DalbelixHatchStyle)e.NewValue;

            // Writes back only on a real change, since the gallery's SelectedItem is bound one-way
            // and the two-way bound HatchStyle would otherwise be set again needlessly.
            if (!newHatchStyle.Equals(HatchStyle))
                HatchStyle = newHatchStyle;

            RedrawPopupButtonImageSource();
        }

        /// <summary>
        /// Builds a 16x16 preview of the current style as the popup button's small image; Invalid
        /// gives an empty outlined square.
        /// </summary>
        private void RedrawPopupButtonImageSource()
        {
            var borderThickness = 1;
            var borderPen = new Pen(_drawBrush, borderThickness);

            var fillBrush = HatchStyle == DalbelixHatchStyle.Invalid ? null : SysUtils.CreateFrozenHatchBrush(HatchStyle, _drawBrush.Color);

            var size = new Size(16, 16);
            var rect = new Rect(new Point(0, 0), size);

            var geometry = new RectangleGeometry(rect);
            var geometryDrawing = new GeometryDrawing(fillBrush, borderPen, geometry);

            PopupHatchStyleButton.ImageSourceSmall = new DrawingImage(geometryDrawing);
        }
    }
}
