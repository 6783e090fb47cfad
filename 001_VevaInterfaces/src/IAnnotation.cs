/*
 * Annotation contract holding border brush, opacity and border width, marked UndoAffected(true)
 * and derived from IUndoAffectedElement.
 */
namespace VevaInterfaces
{
    using System.Windows.Media;

    using UndoRedo.Contracts;
    using UndoRedo.Contracts.Configuration;

    [UndoAffected(true)]
    public interface IAnnotation : IUndoAffectedElement
    {
        SolidColorBrush BorderColor { get; set; }

        double Opacity { get; set; }

        double BorderLineWidth { get; set; }
    }
}
