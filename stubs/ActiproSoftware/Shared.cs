// Replaces the Actipro WPF shared library (not served here): plain stand-ins with only the
// members this project names.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ActiproSoftware.Windows
{
    public class CancelRoutedEventArgs : RoutedEventArgs
    {
        public CancelRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }

        public bool Cancel { get; set; }
    }

    public delegate void CancelRoutedEventHandler(object sender, CancelRoutedEventArgs e);

    public class ObjectPropertyChangedRoutedEventArgs : RoutedEventArgs
    {
        public ObjectPropertyChangedRoutedEventArgs(RoutedEvent routedEvent, object oldValue, object newValue) : base(routedEvent)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }

        public object NewValue { get; }
    }

    public delegate void ObjectPropertyChangedRoutedEventHandler(object sender, ObjectPropertyChangedRoutedEventArgs e);
}

namespace ActiproSoftware.Windows.Controls
{
    public class CustomDrawElementCustomDrawEventArgs : EventArgs
    {
        public CustomDrawElementCustomDrawEventArgs(FrameworkElement element, DrawingContext drawingContext)
        {
            Element = element;
            DrawingContext = drawingContext;
        }

        public FrameworkElement Element { get; }

        public DrawingContext DrawingContext { get; }
    }

    /// <summary>
    /// An element its CustomDraw handler draws.
    /// </summary>
    public class CustomDrawElement : FrameworkElement
    {
        public event EventHandler<CustomDrawElementCustomDrawEventArgs> CustomDraw;

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            CustomDraw?.Invoke(this, new CustomDrawElementCustomDrawEventArgs(this, drawingContext));
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Editors
{
    /// <summary>
    /// A color typed as "#AARRGGBB" or "#RRGGBB". The typing session counts as its popup: it opens
    /// when the box gets the keyboard focus and closes when the box loses it, which also commits
    /// the text to Value.
    /// </summary>
    public class ColorEditBox : TextBox
    {
        public static readonly RoutedEvent PopupOpenedEvent =
            EventManager.RegisterRoutedEvent(nameof(PopupOpened), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ColorEditBox));

        public static readonly RoutedEvent PopupClosedEvent =
            EventManager.RegisterRoutedEvent(nameof(PopupClosed), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ColorEditBox));

        private Color? _value;

        public ColorEditBox()
        {
            MinWidth = 80;
        }

        public Color? Value
        {
            get => _value;
            set
            {
                _value = value;
                Text = value?.ToString(CultureInfo.InvariantCulture) ?? string.Empty;
            }
        }

        public event EventHandler ValueChanged;

        public event RoutedEventHandler PopupOpened
        {
            add => AddHandler(PopupOpenedEvent, value);
            remove => RemoveHandler(PopupOpenedEvent, value);
        }

        public event RoutedEventHandler PopupClosed
        {
            add => AddHandler(PopupClosedEvent, value);
            remove => RemoveHandler(PopupClosedEvent, value);
        }

        protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            RaiseEvent(new RoutedEventArgs(PopupOpenedEvent, this));
        }

        protected override void OnLostKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            try
            {
                var color = (Color)ColorConverter.ConvertFromString(Text);
                if (color != _value)
                {
                    _value = color;
                    ValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (Exception exception) when (exception is FormatException || exception is NotSupportedException)
            {
                Value = _value;
            }
            RaiseEvent(new RoutedEventArgs(PopupClosedEvent, this));
        }
    }
}
