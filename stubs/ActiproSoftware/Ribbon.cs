// Replaces the Actipro WPF ribbon and themes (not served here): plain stand-ins with only the
// members this project names.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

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

    public class Button : ControlBase
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(Button));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
    }

    public class SplitButton : Button
    {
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
