/*
 * Setting contract with a flag for marking it as the default.
 */
namespace VevaInterfaces
{
    public interface ISettingDefaultCapable
    {
        bool SetAsDefault { get; set; }
    }
}
