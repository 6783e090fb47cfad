// Replaces the Actipro WPF ribbon and themes (not served here): plain stand-ins with only the
// members this project names.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/ribbon", "ActiproSoftware.Windows.Controls.Ribbon.Controls")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/shared", "ActiproSoftware.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/shared", "ActiproSoftware.Windows")]

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives
{
    /// <summary>
    /// A ribbon control; its screen tip footer is shown in its tooltip.
    /// </summary>
    public class ControlBase : ContentControl
    {
        public static readonly DependencyProperty ScreenTipFooterProperty =
            DependencyProperty.Register(nameof(ScreenTipFooter), typeof(object), typeof(ControlBase), new PropertyMetadata(null, (d, e) => ((ControlBase)d).ToolTip = e.NewValue));

        public object ScreenTipFooter
        {
            get => GetValue(ScreenTipFooterProperty);
            set => SetValue(ScreenTipFooterProperty, value);
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls
{
    using ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives;

    public class ExecuteRoutedEventArgs : RoutedEventArgs
    {
        public ExecuteRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }

    public delegate void ExecuteRoutedEventHandler(object sender, ExecuteRoutedEventArgs e);

    /// <summary>
    /// Shows its label; a click raises Click and executes its command.
    /// </summary>
    public class Button : ControlBase
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(Button));

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register(nameof(Label), typeof(object), typeof(Button), new PropertyMetadata(null, (d, e) => ((Button)d).Content = e.NewValue));

        public static readonly RoutedEvent ClickEvent =
            EventManager.RegisterRoutedEvent(nameof(Click), RoutingStrategy.Bubble, typeof(ExecuteRoutedEventHandler), typeof(Button));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object Label
        {
            get => GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public event ExecuteRoutedEventHandler Click
        {
            add => AddHandler(ClickEvent, value);
            remove => RemoveHandler(ClickEvent, value);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            RaiseEvent(new ExecuteRoutedEventArgs(ClickEvent, this));
            if (Command?.CanExecute(null) == true)
                Command.Execute(null);
        }
    }

    public class SplitButton : Button
    {
    }

    /// <summary>
    /// A button showing an image and a label that opens its popup content when clicked.
    /// </summary>
    [ContentProperty(nameof(PopupContent))]
    public class PopupButton : ContentControl
    {
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register(nameof(Label), typeof(object), typeof(PopupButton), new PropertyMetadata(null, (d, e) => ((PopupButton)d)._label.Content = e.NewValue));

        public static readonly DependencyProperty ImageSourceSmallProperty =
            DependencyProperty.Register(nameof(ImageSourceSmall), typeof(ImageSource), typeof(PopupButton), new PropertyMetadata(null, (d, e) => ((PopupButton)d)._image.Source = (ImageSource)e.NewValue));

        public static readonly DependencyProperty PopupContentProperty =
            DependencyProperty.Register(nameof(PopupContent), typeof(object), typeof(PopupButton), new PropertyMetadata(null, (d, e) => ((PopupButton)d)._popup.Child = e.NewValue as UIElement));

        public static readonly DependencyProperty IsPopupOpenProperty =
            DependencyProperty.Register(nameof(IsPopupOpen), typeof(bool), typeof(PopupButton), new PropertyMetadata(false, (d, e) => ((PopupButton)d).OnIsPopupOpenChanged((bool)e.NewValue)));

        public static readonly RoutedEvent PopupOpeningEvent =
            EventManager.RegisterRoutedEvent(nameof(PopupOpening), RoutingStrategy.Bubble, typeof(CancelRoutedEventHandler), typeof(PopupButton));

        public static readonly RoutedEvent PopupClosedEvent =
            EventManager.RegisterRoutedEvent(nameof(PopupClosed), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PopupButton));

        private readonly Popup _popup;
        private readonly Image _image = new Image { Width = 16, Height = 16, Margin = new Thickness(0, 0, 4, 0) };
        private readonly ContentPresenter _label = new ContentPresenter { VerticalAlignment = VerticalAlignment.Center };

        public PopupButton()
        {
            _popup = new Popup { PlacementTarget = this, Placement = PlacementMode.Bottom, StaysOpen = false };
            _popup.Closed += (sender, e) => IsPopupOpen = false;
            var face = new StackPanel { Orientation = Orientation.Horizontal, Children = { _image, _label } };
            Content = new Grid { Children = { face, _popup } };
        }

        public object Label
        {
            get => GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public ImageSource ImageSourceSmall
        {
            get => (ImageSource)GetValue(ImageSourceSmallProperty);
            set => SetValue(ImageSourceSmallProperty, value);
        }

        public object PopupContent
        {
            get => GetValue(PopupContentProperty);
            set => SetValue(PopupContentProperty, value);
        }

        public bool IsPopupOpen
        {
            get => (bool)GetValue(IsPopupOpenProperty);
            set => SetValue(IsPopupOpenProperty, value);
        }

        public event CancelRoutedEventHandler PopupOpening
        {
            add => AddHandler(PopupOpeningEvent, value);
            remove => RemoveHandler(PopupOpeningEvent, value);
        }

        public event RoutedEventHandler PopupClosed
        {
            add => AddHandler(PopupClosedEvent, value);
            remove => RemoveHandler(PopupClosedEvent, value);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsEnabled && !_popup.IsMouseOver)
                IsPopupOpen = !IsPopupOpen;
        }

        private void OnIsPopupOpenChanged(bool isOpen)
        {
            if (isOpen)
            {
                var opening = new CancelRoutedEventArgs(PopupOpeningEvent, this);
                RaiseEvent(opening);
                if (opening.Cancel)
                {
                    IsPopupOpen = false;
                    return;
                }
            }

            _popup.IsOpen = isOpen;
            if (!isOpen)
                RaiseEvent(new RoutedEventArgs(PopupClosedEvent, this));
        }
    }

    /// <summary>
    /// A list whose selection change is reported with the old and new item.
    /// </summary>
    public class PopupGallery : ListBox
    {
        public static readonly RoutedEvent SelectedItemChangedEvent =
            EventManager.RegisterRoutedEvent(nameof(SelectedItemChanged), RoutingStrategy.Bubble, typeof(ObjectPropertyChangedRoutedEventHandler), typeof(PopupGallery));

        public event ObjectPropertyChangedRoutedEventHandler SelectedItemChanged
        {
            add => AddHandler(SelectedItemChangedEvent, value);
            remove => RemoveHandler(SelectedItemChangedEvent, value);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            var oldValue = e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;
            RaiseEvent(new ObjectPropertyChangedRoutedEventArgs(SelectedItemChangedEvent, oldValue, SelectedItem));
        }
    }

    /// <summary>
    /// Swatches of the standard colors, as brushes: selecting one reports SelectedItemChanged,
    /// pointing at one ActiveItemChanged.
    /// </summary>
    public class ColorPickerGallery : PopupGallery
    {
        public static readonly RoutedEvent ActiveItemChangedEvent =
            EventManager.RegisterRoutedEvent(nameof(ActiveItemChanged), RoutingStrategy.Bubble, typeof(ObjectPropertyChangedRoutedEventHandler), typeof(ColorPickerGallery));

        private object _activeItem;

        public ColorPickerGallery()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
            Width = 180;
            foreach (var property in typeof(Colors).GetProperties())
                Items.Add(new SolidColorBrush((Color)property.GetValue(null)));
            var swatch = new FrameworkElementFactory(typeof(Border));
            swatch.SetValue(WidthProperty, 14.0);
            swatch.SetValue(HeightProperty, 14.0);
            swatch.SetBinding(Border.BackgroundProperty, new System.Windows.Data.Binding());
            ItemTemplate = new DataTemplate { VisualTree = swatch };
        }

        public event ObjectPropertyChangedRoutedEventHandler ActiveItemChanged
        {
            add => AddHandler(ActiveItemChangedEvent, value);
            remove => RemoveHandler(ActiveItemChangedEvent, value);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var item = (e.OriginalSource as FrameworkElement)?.DataContext;
            if (item is SolidColorBrush && item != _activeItem)
            {
                RaiseEvent(new ObjectPropertyChangedRoutedEventArgs(ActiveItemChangedEvent, _activeItem, item));
                _activeItem = item;
            }
        }
    }

    public class Menu : ItemsControl
    {
    }

    public class ContextMenu : System.Windows.Controls.ContextMenu
    {
    }

    /// <summary>
    /// A tooltip with a header above its description.
    /// </summary>
    public class ScreenTip : ToolTip
    {
        private readonly TextBlock _header = new TextBlock { FontWeight = FontWeights.Bold };
        private readonly ContentPresenter _description = new ContentPresenter();

        public ScreenTip()
        {
            Content = new StackPanel { Children = { _header, _description } };
        }

        public object Header
        {
            get => _header.Text;
            set => _header.Text = value?.ToString();
        }

        public object Description
        {
            get => _description.Content;
            set => _description.Content = value;
        }
    }
}

namespace ActiproSoftware.Windows.Themes
{
    /// <summary>
    /// The name of the theme the application shows.
    /// </summary>
    public static class ThemeManager
    {
        public static string CurrentTheme { get; set; }
    }
}
