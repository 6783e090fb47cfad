/*
 * Contract for items whose border line width can be read and set.
 */
namespace VevaInterfaces
{
    public interface ISupportWeight
    {
        double BorderLineWidth { get; set; }
    }
}
