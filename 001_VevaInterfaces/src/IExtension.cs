/*
 * Minimal extension contract whose only member is a removal callback.
 */
namespace VevaInterfaces
{
    public interface IExtension
    {
        void OnRemove();
    }
}
