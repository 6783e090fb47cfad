/*
 * Implements a dash-style picker. The bindable DashStyle property's change callback does three
 * things: it records the first non-null value as the reset target, builds a display text from the
 * dash array, and redraws the popup button's icon. The gallery lists the styles from
 * DashStyleHelper, drawing each as a horizontal line. Picking an item writes it back to DashStyle,
 * while Reset restores the recorded style. The context menu is suppressed when reset is disallowed
 * or the control is disabled.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ActiproSoftware.Windows;
using ActiproSoftware.Windows.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MileDex.WPF.Converters;
using MileDex;

namespace BriroNo.DashStyleControl
{
    /// <summary>
    /// Interaction logic for DashStyleControl.xaml
    /// </summary>
    public sealed partial class DashStyleControl
    {
        /// <summary>
        /// Stays null until the first non-null DashStyle arrives, so a Reset before that assigns
        /// null.
        /// </summary>
        private DashStyle _initialDashStyle;

        /// <summary>
        /// Gets or sets the dash style.
        /// </summary>
        /// <value>The dash style.</value>
        public static readonly DependencyProperty DashStyleProperty =
            DependencyProperty.Register(
                SysUtils.GetDependencyPropertyShortName(nameof(DashStyleProperty)),
                typeof(DashStyle),
                typeof(DashStyleControl),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnDashStyleChanged));

        public static readonly DependencyProperty DashStyleTextProperty =
            DependencyProperty.Register(SysUtils.GetDependencyPropertyShortName(nameof(DashStyleTextProperty)),
                typeof(string), typeof(DashStyleControl));

        private static void OnDashStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is DashStyleControl dashStyleControl))
                return;

            if (e.NewValue is DashStyle dashStyle)
            {
                // Only the first non-null value is kept, so later selections do not move the reset
                // target.
                if (dashStyleControl._initialDashStyle is null)
                    dashStyleControl._initialDashStyle = dashStyle;

                var dash = dashStyle.Dashes.ToString();
                // The dash array text is matched against fixed patterns, and anything unmatched
                // gets the UserDefinded resource. An empty array counts as solid. For example,
                // dashes "2 2" give the text "2 2 / " followed by the DashDashed resource.
                if (dash == string.Empty)
                    dash = Properties.Resources.DashSolid;
                else if (dash == "0 2")
                    dash = Properties.Resources.DashDotted;
                else if (dash == "2 2")
                    dash = Properties.Resources.DashDashed;
                else if (dash == "2 2 0 2")
                    dash = Properties.Resources.DashDot;
                else if (dash == "2 2 0 2 0 2")
                    dash = Properties.Resources.DashDotDot;
                else
                    dash = Properties.Resources.UserDefinded;

                dashStyleControl.DashStyleText = $"{dashStyle.Dashes} / {dash}";
            }
            else
                dashStyleControl.DashStyleText = "[null]";

            // A change by binding or Reset shows in the button's icon too.
            dashStyleControl.RedrawPopupButtonImageSource();
        }

        /// <summary>
        /// Gets or sets the dash style.
        /// </summary>
        /// <value>The dash style.</value>
        public DashStyle DashStyle
        {
            get => (DashStyle)GetValue(DashStyleProperty);
            set => SetValue(DashStyleProperty, value);
        }

        /// <summary>
        /// The dash styles the gallery offers.
        /// </summary>
        public IEnumerable<DashStyle> DashStyles => DashStyleHelper.GetDashStyles();

        public string DashStyleText
        {
            get => (string)GetValue(DashStyleTextProperty);
            set => SetValue(DashStyleTextProperty, value);
        }

        /// <summary>
        /// Shared by the gallery previews and the button icon, so both are stroked in the same
        /// theme-converted colour.
        /// </summary>
        private readonly SolidColorBrush _drawBrush =
            ThemeInvertedConverter.GetConvertedBrush(Brushes.Black, false);

        public bool AllowReset { private get; set; } = true;

        public DashStyleControl()
        {
            HorizontalAlignment = HorizontalAlignment.Left;
            InitializeComponent();
        }

        private void OnLoaded(object sender, EventArgs e)
        {
            RedrawPopupButtonImageSource();
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            // Marking the event handled keeps the reset menu from opening.
            if (AllowReset && IsEnabled)
                base.OnContextMenuOpening(e);
            else
                e.Handled = true;
        }

        private void OnCustomDrawDashStyleGalleryItem(object sender, CustomDrawElementCustomDrawEventArgs e)
        {
            // Gallery items are cast directly, so every DataContext here must be a DashStyle.
            var dashStyle = (DashStyle)e.Element.DataContext;

            var standardPen = new Pen(_drawBrush, 2) { DashStyle = dashStyle };
            var standardMiddleHeight = e.Element.RenderSize.Height / 2;
            var drawingContext = e.DrawingContext;

            // The guidelines snap the line's ends and its 2 px stroke to device pixels, so the
            // dashes render crisply across the 10 to 120 span.
            drawingContext.PushGuidelineSet(new GuidelineSet(
                new[] { 10.5, 119.5 },
                new[] { standardMiddleHeight - .5, standardMiddleHeight + .5 }));

            drawingContext.DrawLine(standardPen,
                new Point(10, standardMiddleHeight),
                new Point(120, standardMiddleHeight));
        }

        private void OnReset(object sender, ExecuteRoutedEventArgs e)
        {
            // Assigning through the property runs OnDashStyleChanged, which refreshes the text and
            // icon.
            DashStyle = _initialDashStyle;
        }

        private void OnItemChanged(object sender, ObjectPropertyChangedRoutedEventArgs e)
        {
            var dashStyle = e.NewValue as DashStyle;
            // A null new value, or one that is not a DashStyle, leaves the current style
            // unchanged.
            if (dashStyle is null)
                return;

            // The property is only set when the value differs, but the icon is redrawn in either
            // case.
            if (!dashStyle.Equals(DashStyle))
                DashStyle = dashStyle;

            RedrawPopupButtonImageSource();
        }

        private void RedrawPopupButtonImageSource()
        {
            // A new image is built on each call: a diagonal line from (1,1) to (15,15) stroked
            // with the current DashStyle.
            PopupDashStyleButton.ImageSourceSmall = new DrawingImage(new GeometryDrawing()
            {
                Pen = new Pen(_drawBrush, 2) { DashStyle = DashStyle },
                Geometry = new LineGeometry(new Point(1, 1), new Point(15, 15))
            });
        }
    }
}
