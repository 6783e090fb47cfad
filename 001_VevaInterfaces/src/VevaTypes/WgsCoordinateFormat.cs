/*
 * Display formats for WGS coordinates, with description keys. Degrees, at 0, is the default.
 */
using System.ComponentModel;

namespace VevaInterfaces.VevaTypes
{
    public enum WgsCoordinateFormat
    {
        [Description("WgsCoordinateFormat_Degrees")]
        Degrees,
        [Description("WgsCoordinateFormat_DegreesMinutes")]
        DegreesMinutes,
        [Description("WgsCoordinateFormat_DegreesMinutesSeconds")]
        DegreesMinutesSeconds
    }
}
