// Replaces the Actipro WPF docking controls (not served here): a plain stand-in with only the
// types this project names.
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
    /// <summary>
    /// A document window of a docking site; here only a content control.
    /// </summary>
    public class DocumentWindow : ContentControl
    {
    }
}
