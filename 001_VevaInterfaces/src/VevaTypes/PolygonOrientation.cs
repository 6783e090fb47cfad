/*
 * Polygon winding results. Collinear is 0, so an unset value reads as collinear.
 */
namespace VevaInterfaces.VevaTypes
{
    public enum PolygonOrientation
    {
        Collinear,
        Clockwise,
        Counterclockwise,
    }
}
