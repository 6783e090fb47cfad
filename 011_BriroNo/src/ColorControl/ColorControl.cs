/*
 * Lets the user pick a color from a gallery or an edit box inside a popup button, keeping two
 * dependency properties in step: setting Color rebuilds ColorBrush, and every ColorBrush change
 * redraws the swatch on the button. OnApplyTemplate fetches the template parts and subscribes to
 * their events, most of which go through Update, which also records the first brush as the reset
 * target. When the popup closes, the brush is compared with the one captured as it opened, and the
 * SubmittedColorChange routed event bubbles up only if color or opacity differs.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ActiproSoftware.Windows;
using ActiproSoftware.Windows.Controls;
using ActiproSoftware.Windows.Controls.Editors;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MileDex.WPF.Converters;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace BriroNo.ColorControl
{
    /// <summary>
    /// Control to pick a color with one click in a collapsed state and additionally access to a color picker and an brush opacity slider
    /// </summary>
    public class ColorControl : Control
    {
        /// <summary>
        /// Set when the edit box produces a value while its spectrum is open; closing the spectrum
        /// then closes the outer popup too.
        /// </summary>
        private bool                _colorEditBoxValueChanged;
        /// <summary>
        /// The first ColorBrush seen by a working Update call; OnReset goes back to it, and it is
        /// never replaced.
        /// </summary>
        private SolidColorBrush     _initialBrush;
        private PopupButton         _popupColorButton;
        private ColorEditBox        _colorEditBox;
        /// <summary>
        /// Null until the popup first opens, so Escape does nothing before then.
        /// </summary>
        private Color?              _initColor;

        /// <summary>
        /// Values set through binding or SetValue skip the freezing done in the CLR setter, but
        /// still redraw the swatch through ColorBrushChanged.
        /// </summary>
        public static readonly DependencyProperty ColorBrushProperty = DependencyProperty.Register(
            nameof(ColorBrush), typeof(SolidColorBrush),
            typeof(ColorControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ColorBrushChanged));
        /// <summary>
        /// Each new Color becomes a fresh ColorBrush at opacity 1, so the previous brush's opacity
        /// is not kept.
        /// </summary>
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
           nameof(Color), typeof(Color),
           typeof(ColorControl),
           new PropertyMetadata(Colors.Transparent, ColorChanged));

        static ColorControl()
        {
            // Takes the control's template from the theme style keyed on this type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorControl), new FrameworkPropertyMetadata(typeof(ColorControl)));
            SubmittedColorChangeEvent = EventManager.RegisterRoutedEvent(
                nameof(SubmittedColorChange), 
                RoutingStrategy.Bubble,
                typeof(ValueChangedEventHandler<SolidColorBrush>),
                typeof(ColorControl));
        }

        [Description("Raised if the ColorValue property is changed either programmatically or through the user interface.")]
        public event ValueChangedEventHandler<SolidColorBrush> SubmittedColorChange
        {
            add => AddHandler(SubmittedColorChangeEvent, value);
            remove => RemoveHandler(SubmittedColorChangeEvent, value);
        }
        public static RoutedEvent SubmittedColorChangeEvent;
        private static void ColorBrushChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            (dependencyObject as ColorControl)?.RedrawPopupButtonImageSource();
        }

        #region Properties
        public SolidColorBrush ColorBrush
        {
            get => (SolidColorBrush)GetValue(ColorBrushProperty);
            set
            {
                // The setter needs a non-null brush because it reads IsFrozen; once frozen, the
                // brush can no longer be modified.
                if (!value.IsFrozen)
                    value.Freeze();
                SetValue(ColorBrushProperty, value);
            }
        }
        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        private static void ColorChanged(DependencyObject dependencyObject,
    DependencyPropertyChangedEventArgs arg)
        {
            ColorControl colorControl = dependencyObject as ColorControl;
            if (colorControl != null)
                colorControl.ColorBrush = new SolidColorBrush((Color)arg.NewValue);
        }
        /// <summary>
        /// Read only by OnContextMenuOpening; the constructor sets it to true.
        /// </summary>
        public bool AllowReset { private get; set; }

        #endregion

        public ColorControl()
        {
            AllowReset = true;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A missing part or one of the wrong type gives an unattached new element, so the
            // subscriptions still succeed but nothing shows them.
            _colorEditBox = EnforceInstance<ColorEditBox>("PART_ColorEdit");
            _colorEditBox.ValueChanged += OnColorEditBoxValueChanged;
            _colorEditBox.PopupOpened += OnColorSpectrumOpened;
            _colorEditBox.PopupClosed += OnColorSpectrumClosed;

            var colorPicker = EnforceInstance<ColorPickerGallery>("PART_ColorPicker");
            colorPicker.SelectedItemChanged += OnGalleryItemSelected;
            colorPicker.ActiveItemChanged += OnGalleryItemChanged;

            var resetButton = EnforceInstance<FrameworkElement>("PART_ContextMenuButton");
            resetButton.PreviewMouseDown += OnReset;

            _popupColorButton = EnforceInstance<PopupButton>("PART_PopupColorButton");
            _popupColorButton.PopupOpening += PopupColorButtonOnPopupOpening;
            _popupColorButton.PopupClosed += PopupColorButtonOnPopupClosed;
            _popupColorButton.PreviewKeyDown += PopupColorButtonOnPreviewKeyDown;

            // Changes to ColorBrush made before this point drew nothing, because _popupColorButton
            // was still null.
            RedrawPopupButtonImageSource();
        }

        private void PopupColorButtonOnPopupOpening(object sender, CancelRoutedEventArgs cancelRoutedEventArgs)
        {
            // Both values are captured before the popup shows, so the comparison on closing spans
            // the whole time it was open.
            _initColor = Color;
            _initColorBrush = ColorBrush;
            _colorEditBox.Value = Color;
        }

        private void PopupColorButtonOnPopupClosed(object sender, RoutedEventArgs e)
        {
            // Only the net change of the open session is submitted; a color changed and then
            // changed back raises nothing.
            CheckAndSubmitColorChange(_initColorBrush, ColorBrush);
        }

        private SolidColorBrush _initColorBrush;

        private void CheckAndSubmitColorChange(SolidColorBrush initColor, SolidColorBrush newColorBrush)
        {
            // Opacities count as equal only when their difference is below double.Epsilon, which
            // in practice means exactly equal.
            // Without a brush on either side, only a brush set or cleared is a change.
            if (initColor is null || newColorBrush is null
                    ? ReferenceEquals(initColor, newColorBrush)
                    : initColor.Color == newColorBrush.Color
                      && Math.Abs(initColor.Opacity - newColorBrush.Opacity) < double.Epsilon)
                return;

            // Example: a red brush at opacity 0.5 captured on opening and a red brush at opacity 1
            // on closing differ in opacity, so the event is raised with both brushes.
            var args = new ValueChangedEventArgs<SolidColorBrush>(
                SubmittedColorChangeEvent,
                initColor,
                newColorBrush)
            { Source = this };
            RaiseEvent(args);
        }

        private void PopupColorButtonOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Return is not handled here, and the event is not marked handled for either key.
                case Key.Return:
                    break;
                case Key.Escape:
                    // Escape restores the color the popup opened with, once it has opened; the
                    // brush is rebuilt by ColorChanged.
                    if (_initColor.HasValue)
                        Color = _initColor.Value;
                    break;
            }
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            // Marking the event handled keeps the context menu, and with it reset, closed.
            if (AllowReset && IsEnabled)
                base.OnContextMenuOpening(e);
            else
                e.Handled = true;
        }

        private void OnGalleryItemSelected(object sender, ObjectPropertyChangedRoutedEventArgs e)
        {
            // A value that is not a SolidColorBrush becomes null, which Update ignores and which
            // leaves Color unchanged.
            var brush = e.NewValue as SolidColorBrush;

            Update(brush);

            if (brush != null)
                Color = brush.Color;
        }

        /// <summary>
        /// The active item goes only through Update, so ColorBrush can change while Color keeps its
        /// old value.
        /// </summary>
        private void OnGalleryItemChanged(object sender, ObjectPropertyChangedRoutedEventArgs e)
        {
            Update(e.NewValue as SolidColorBrush);
        }

        private void OnColorEditBoxValueChanged(object fSender, EventArgs fEventArgs)
        {
            var color = _colorEditBox.Value;
            // An empty edit box gives null and is ignored.
            if (color.HasValue)
            {
                // Setting Color already rebuilds ColorBrush, so Update then finds equal colors and
                // only syncs the edit box and redraws.
                Color = color.Value;
                _colorEditBoxValueChanged = true;
                Update(new SolidColorBrush(color.Value));
            }
        }

        private void OnColorSpectrumOpened(object sender, RoutedEventArgs e)
        {
             // Cleared on each opening, so only edits from this opening close the outer popup.
             _colorEditBoxValueChanged = false;
        }

        private void OnColorSpectrumClosed(object sender, RoutedEventArgs e)
        {
            if (_colorEditBoxValueChanged)
                _popupColorButton.IsPopupOpen = false;

            RedrawPopupButtonImageSource();
        }

        private void OnReset(object sender, RoutedEventArgs e)
        {
            // Color is restored first, so both properties show the reset value: setting it rebuilds
            // the brush at full opacity, which the start brush, opacity and all, then replaces.
            if (_initialBrush != null)
            {
                Color = _initialBrush.Color;
                ColorBrush = _initialBrush;
            }
            // With no recorded brush, Update returns at once and the reset changes nothing.
            Update(_initialBrush);
        }

        private void Update(SolidColorBrush brush)
        {
            // Nothing happens until ColorBrush has a value, so no reset target is recorded before
            // then.
            if (ColorBrush is null || brush is null)
                return;

            if (_initialBrush is null)
                _initialBrush = ColorBrush;

            // Only the colors are compared, so a brush with the same color but a different opacity
            // is not applied.
            if (!brush.Color.Equals(ColorBrush.Color))
                ColorBrush = brush;

            if (_colorEditBox != null)
                _colorEditBox.Value = brush.Color;

            RedrawPopupButtonImageSource();
        }

        private T EnforceInstance<T>(string partName) where T : FrameworkElement, new()
        {
            if (GetTemplateChild(partName) is not T element)
                element = new T();
            return element;
        }

        /// <summary>
        /// Gets an instance of the image source for this button based on the brush displayed.
        /// </summary>
        private void RedrawPopupButtonImageSource()
        {
            if (_popupColorButton == null)
                return;

            // Magenta marks a missing brush.
            var color = ColorBrush?.Color ?? Colors.Magenta;

            // FromRgb drops alpha, and the brush's opacity is not copied, so the swatch is opaque
            // even for transparent or translucent colors.
            var brush = new SolidColorBrush(Color.FromRgb(color.R, color.G, color.B));

            // The swatch is a 16 by 16 square with a 1-unit outline in the brush that
            // ThemeInvertedConverter.GetConvertedBrush returns for black.
            _popupColorButton.ImageSourceSmall = new DrawingImage(new GeometryDrawing()
            {
                Brush =  brush,
                Pen = new Pen(ThemeInvertedConverter.GetConvertedBrush(Brushes.Black, false), 1),
                Geometry = new RectangleGeometry(new Rect(0, 0, 16, 16))
            });
        }
    }
}
