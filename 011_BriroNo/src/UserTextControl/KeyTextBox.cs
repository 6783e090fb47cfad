using System.Windows.Controls;
using System.Windows.Input;

namespace BriroNo.UserTextControl
{
    /// <summary>
    /// A text box that keeps the keys typed into it: after its own input bindings and editing,
    /// they do not reach the key handling of the controls around it, such as the map's shortcuts.
    /// Keys that type text are the exception, because WPF makes no text input of a handled
    /// key-down; the box handles that text input itself.
    /// </summary>
    public class KeyTextBox : TextBox
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            e.Handled = e.Handled || !TypesText(e.Key);
        }

        /// <summary>
        /// Letters, digits, space, the number pad and the punctuation keys, or an IME's key, unless
        /// Ctrl without Alt (AltGr) makes a shortcut of them.
        /// </summary>
        private static bool TypesText(Key key)
            => (key == Key.Space || (key >= Key.D0 && key <= Key.Z) || (key >= Key.NumPad0 && key <= Key.Divide)
                    || (key >= Key.OemSemicolon && key <= Key.OemBackslash) || key == Key.ImeProcessed)
               && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Alt)) != ModifierKeys.Control;
    }
}
