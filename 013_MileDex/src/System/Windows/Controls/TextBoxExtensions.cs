/*
 * Puts keyboard focus in a TextBox and selects all of its text when the box is focusable and
 * enabled, and otherwise only writes a trace warning.
 */
using System.Windows.Controls;

namespace System.Windows.Controls
{
    public static class TextBoxExtensions
    {
        public static void FocusSelectAll(this TextBox textBox)
        {
            if (textBox.Focusable && textBox.IsEnabled)
            {
                textBox.Focus();
                textBox.SelectAll();
            }
            else
            {
                System.Diagnostics.Trace.TraceWarning("Can't set focus to a TextBox that is not enabled and focusable");
            }
        }
    }
}
