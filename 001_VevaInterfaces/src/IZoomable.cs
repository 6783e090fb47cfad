/*
 * Zoomable item described by a polygon contour and a geo height.
 */
namespace VevaInterfaces
{
    public interface IZoomable
    {
        IPolygon Contour { get; }

        double GeoHeight { get; }
    }
}
