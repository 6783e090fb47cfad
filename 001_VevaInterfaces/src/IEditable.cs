/*
 * Contract for items that offer an edit action returning a bool.
 */
namespace VevaInterfaces
{
    public interface IEditable
    {
        bool Edit();
    }
}
