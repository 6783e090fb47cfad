/*
 * Contract for items whose border brush can be read and set.
 */
namespace VevaInterfaces
{
    using System.Windows.Media;

    public interface ISupportColor
    {
        SolidColorBrush BorderColor { get; set; }
    }
}
