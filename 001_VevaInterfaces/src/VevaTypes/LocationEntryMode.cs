/*
 * Location entry modes numbered explicitly from 0 to 5; NoGps, at 0, is the default.
 */
namespace VevaInterfaces.VevaTypes
{
    public enum LocationEntryMode
    {
        NoGps = 0,
        WGS84 = 1,
        CRS = 2,
        Project = 3,
        Field = 4,
        Map = 5,
    }
}
