using System.Windows.Controls;
using System.Windows.Input;

namespace BriroNo.UserTextControl
{
    /// <summary>
    /// A text box that keeps the keys typed into it: after its own input bindings and editing,
    /// they do not reach the key handling of the controls around it, such as the map's shortcuts.
    /// </summary>
    public class KeyTextBox : TextBox
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            e.Handled = true;
        }
    }
}
