/*
 * Z-order moves. There is no None member, so the default value 0 is BringToFront.
 */
namespace VevaInterfaces.VevaTypes
{
    public enum ZOrderChangeAction
    {
        BringToFront,
        BringForward,
        SendToBack,
        SendBackward
    }
}
