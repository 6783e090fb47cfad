/*
 * Chooses longitude or latitude, with explicit values 0 and 1, so Longitude is the default.
 */
using System.ComponentModel;

namespace VevaInterfaces.VevaTypes
{
    public enum GeoCoordinateMode
    {
        [Description("GeoCoordinateMode_Longitude")]
        Longitude = 0,
        [Description("GeoCoordinateMode_Latitude")]
        Latitude = 1,
    }
}
