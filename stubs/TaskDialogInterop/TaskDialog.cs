// Replaces the TaskDialogInterop library (not served here), with only the members this project
// calls. Show builds a plain WPF window in place of the Windows task dialog.
using System.Windows;
using System.Windows.Controls;

namespace TaskDialogInterop
{
    /// <summary>
    /// The button the user chose; the numbers of Yes and No are stored by callers.
    /// </summary>
    public enum TaskDialogSimpleResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
        Yes = 6,
        No = 7,
        Close = 8
    }

    public enum TaskDialogCommonButtons
    {
        None,
        Close,
        YesNo,
        YesNoCancel,
        OKCancel
    }

    public enum VistaTaskDialogIcon
    {
        None,
        Information,
        Warning,
        Error,
        Shield,
        SecurityQuestion
    }

    /// <summary>
    /// What a dialog shows. A struct, so a copy of Default can be changed without changing it.
    /// </summary>
    public struct TaskDialogOptions
    {
        public static TaskDialogOptions Default;

        public Window Owner;
        public string Title;
        public string MainInstruction;
        public string Content;
        public string ExpandedInfo;
        public string FooterText;
        public string VerificationText;
        public bool VerificationByDefault;
        public bool AllowDialogCancellation;
        public VistaTaskDialogIcon MainIcon;
        public VistaTaskDialogIcon FooterIcon;
        public TaskDialogCommonButtons CommonButtons;
        public string[] CommandButtons;
        public int? DefaultButtonIndex;
    }

    public class TaskDialogResult
    {
        public TaskDialogSimpleResult Result { get; set; }

        /// <summary>
        /// The index of the command button chosen, or null.
        /// </summary>
        public int? CommandButtonResult { get; set; }

        public bool? VerificationChecked { get; set; }
    }

    public static class TaskDialog
    {
        /// <summary>
        /// The dialog is always emulated here; the setting is kept for callers.
        /// </summary>
        public static bool ForceEmulationMode { get; set; }

        /// <summary>
        /// Shows the dialog modally and returns what the user chose. Where the options allow
        /// cancellation, closing the window counts as Cancel (Close when that is the only button);
        /// otherwise closing it without a choice is refused.
        /// </summary>
        public static TaskDialogResult Show(TaskDialogOptions options)
        {
            var result = new TaskDialogResult
            {
                Result = options.CommonButtons == TaskDialogCommonButtons.Close ? TaskDialogSimpleResult.Close : TaskDialogSimpleResult.Cancel
            };
            var window = new Window
            {
                Title = options.Title ?? string.Empty,
                Owner = options.Owner,
                SizeToContent = SizeToContent.WidthAndHeight,
                MaxWidth = 560,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = options.Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen
            };
            // A choice sets DialogResult; only then may the window close without cancellation.
            window.Closing += (sender, e) => e.Cancel = window.DialogResult != true && !options.AllowDialogCancellation;
            var panel = new StackPanel { Margin = new Thickness(12) };
            AddText(panel, options.MainInstruction, 16, FontWeights.SemiBold);
            AddText(panel, options.Content, 12, FontWeights.Normal);
            AddText(panel, options.ExpandedInfo, 12, FontWeights.Normal);

            var commandButtons = options.CommandButtons ?? new string[0];
            for (var index = 0; index < commandButtons.Length; index++)
            {
                var buttonIndex = index;
                var button = new Button { Content = commandButtons[index], Margin = new Thickness(0, 4, 0, 0), HorizontalContentAlignment = HorizontalAlignment.Left, IsDefault = options.DefaultButtonIndex == index };
                button.Click += (sender, e) => Close(window, result, TaskDialogSimpleResult.None, buttonIndex);
                panel.Children.Add(button);
            }

            CheckBox verification = null;
            if (!string.IsNullOrEmpty(options.VerificationText))
            {
                verification = new CheckBox { Content = options.VerificationText, IsChecked = options.VerificationByDefault, Margin = new Thickness(0, 8, 0, 0) };
                panel.Children.Add(verification);
            }

            var commonButtons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            // The default button index counts the command buttons first, then the common ones.
            var defaultButtonIndex = commandButtons.Length;
            foreach (var (text, choice) in CommonButtonsOf(options.CommonButtons))
            {
                var button = new Button { Content = text, MinWidth = 75, Margin = new Thickness(6, 0, 0, 0), IsCancel = choice == TaskDialogSimpleResult.Cancel, IsDefault = options.DefaultButtonIndex == defaultButtonIndex++ };
                button.Click += (sender, e) => Close(window, result, choice, null);
                commonButtons.Children.Add(button);
            }
            panel.Children.Add(commonButtons);
            AddText(panel, options.FooterText, 11, FontWeights.Normal);

            window.Content = panel;
            window.ShowDialog();
            result.VerificationChecked = verification?.IsChecked;
            return result;
        }

        private static void AddText(Panel panel, string text, double size, FontWeight weight)
        {
            if (!string.IsNullOrEmpty(text))
                panel.Children.Add(new TextBlock { Text = text, FontSize = size, FontWeight = weight, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 8) });
        }

        private static void Close(Window window, TaskDialogResult result, TaskDialogSimpleResult choice, int? commandButtonIndex)
        {
            result.Result = choice;
            result.CommandButtonResult = commandButtonIndex;
            // Closes the modal window, marked as closed by a choice.
            window.DialogResult = true;
        }

        private static (string text, TaskDialogSimpleResult choice)[] CommonButtonsOf(TaskDialogCommonButtons buttons)
        {
            switch (buttons)
            {
                case TaskDialogCommonButtons.Close:
                    return new[] { ("Close", TaskDialogSimpleResult.Close) };
                case TaskDialogCommonButtons.YesNo:
                    return new[] { ("Yes", TaskDialogSimpleResult.Yes), ("No", TaskDialogSimpleResult.No) };
                case TaskDialogCommonButtons.YesNoCancel:
                    return new[] { ("Yes", TaskDialogSimpleResult.Yes), ("No", TaskDialogSimpleResult.No), ("Cancel", TaskDialogSimpleResult.Cancel) };
                case TaskDialogCommonButtons.OKCancel:
                    return new[] { ("OK", TaskDialogSimpleResult.Ok), ("Cancel", TaskDialogSimpleResult.Cancel) };
                default:
                    return new (string, TaskDialogSimpleResult)[0];
            }
        }
    }
}
