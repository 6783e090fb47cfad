/*
 * Contract for items whose opacity can be read and set.
 */
namespace VevaInterfaces
{
    public interface ISupportOpacity
    {
        double Opacity { get; set; }
    }
}
