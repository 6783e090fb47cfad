/*
 * Hatch patterns with explicit int values that have gaps, so code must not assume the values are
 * contiguous.
 */
using System.ComponentModel;

namespace VevaInterfaces.VevaTypes
{
    public enum VevaHatchStyle : int
    {
        /// <summary>
        /// None is -1, not 0, so an unassigned VevaHatchStyle equals Horizontal rather than None.
        /// </summary>
        [Description("VevaHatchStyle_None")]
        None = -1,
        [Description("VevaHatchStyle_Horizontal")]
        Horizontal = 0,
        [Description("VevaHatchStyle_Vertical")]
        Vertical = 1,
        [Description("VevaHatchStyle_ForwardDiagonal")]
        ForwardDiagonal = 2,
        [Description("VevaHatchStyle_BackwardDiagonal")]
        BackwardDiagonal = 3,
        [Description("VevaHatchStyle_LargeGrid")]
        LargeGrid = 4,
        [Description("VevaHatchStyle_DiagonalCross")]
        DiagonalCross = 5,
        /// <summary>
        /// The values jump from 5 to 20, so casting any integer in between yields an unnamed value.
        /// </summary>
        [Description("VevaHatchStyle_DarkDownwardDiagonal")]
        DarkDownwardDiagonal = 20,
        [Description("VevaHatchStyle_DarkUpwardDiagonal")]
        DarkUpwardDiagonal = 21,
        [Description("VevaHatchStyle_OutlinedDiamond")]
        OutlinedDiamond = 51
    }
}
