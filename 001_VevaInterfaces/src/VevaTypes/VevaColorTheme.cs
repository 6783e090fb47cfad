/*
 * Color themes accepted by IInteractionService.SetTheme. Light, at 0, is the default.
 */
using System.ComponentModel;

namespace VevaInterfaces.VevaTypes
{
    public enum VevaColorTheme
    {
        [Description("VevaColorTheme_Light")]
        Light = 0,
        [Description("VevaColorTheme_Dark")]
        Dark = 1
    }
}
