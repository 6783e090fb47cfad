/*
 * Gives editable combo boxes a way to reach their inner text box and move keyboard focus there.
 * Focus looks the box up through GetTextBox, and both methods write a warning instead of throwing
 * when the lookup or the focusing fails.
 */
namespace System.Windows.Controls
{
    public static class ComboBoxExtensions
    {
        public static TextBox GetTextBox(this ComboBox comboBox)
        {
            TextBox txtBox = null;
            try
            {
                // Yields null when the template holds no TextBox under this part name.
                txtBox = comboBox.Template.FindName("PART_EditableTextBox", comboBox) as TextBox;
            }
            catch (Exception e)
            {
                Logger.WriteWarning($"ComboBox.GetTextBox extension failed\n{e}");
            }

            return txtBox;
        }

        public static void Focus(this ComboBox comboBox, bool selectContent = true)
        {
            // A non-editable combo box has no text box, so nothing is focused and only a warning
            // is written.
            if (comboBox.IsEditable)
            {
                try
                {
                    var txtBox = GetTextBox(comboBox);
                    if (selectContent)
                    {
                        txtBox.FocusSelectAll();
                    }
                    else
                    {
                        txtBox.Focus();
                    }
                }
                catch (Exception e)
                {
                    Logger.WriteWarning($"ComboBox.Focus() failed\n{e}");
                }
            }
            else
                Logger.WriteWarning("ComboBox can only focus if IsEditable is true");
        }


    }

}
