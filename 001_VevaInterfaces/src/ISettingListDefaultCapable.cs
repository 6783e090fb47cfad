/*
 * Adds a default instance getter; T is covariant and must be a class.
 */
namespace VevaInterfaces
{
    public interface ISettingListDefaultCapable<out T> : ISettingDefaultCapable
        where T : class
    {
        T GetDefaultInstance { get; }
    }
}
