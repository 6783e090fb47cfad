/*
 * A callback that takes only a sender argument and has no event data and no return value.
 */
namespace VevaInterfaces.VevaTypes
{
    public delegate void HintOptionalButtonCallback(object sender);
}
