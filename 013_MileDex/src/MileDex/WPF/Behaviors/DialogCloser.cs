/*
 * Attached property that closes a dialog from bindings: setting DialogResult on any element finds
 * its window through GetWindow and, if it is a loaded, not yet closed DialogWindow, copies the
 * value to its DialogResult.
 */
using System.Windows;

namespace MileDex.WPF.Behaviors
{
    public static class DialogCloser
    {
        public static readonly DependencyProperty DialogResultProperty =
            DependencyProperty.RegisterAttached(SysUtils.GetDependencyPropertyShortName("DialogResultProperty"),
                                                typeof(bool?),
                                                typeof(DialogCloser),
                                                new PropertyMetadata(OnDialogResultChanged));

        private static void OnDialogResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d.GetWindow() is DialogWindow window))
            {
                return;
            }

            // A value arriving before the window has loaded or after it has closed is dropped
            // rather than passed on.
            if (window.IsClosed || !window.IsLoaded)
            {
                return;
            }
            window.DialogResult = e.NewValue as bool?;
        }

        public static void SetDialogResult(DependencyObject target, bool? value) => target.SetValue(DialogResultProperty, value);
    }
}
