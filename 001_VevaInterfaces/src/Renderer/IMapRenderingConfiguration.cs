/*
 * Map rendering settings: rendering size, image size, targeted contour, heading and compass flag.
 */
namespace VevaInterfaces.Renderer
{
    public interface IMapRenderingConfiguration
    {
        System.Windows.Size RenderingSize { get; }

        IPolygon TargetedContour { get; }

        double Heading { get; }

        bool ShowCompass { get; }

        System.Windows.Size ImageSize { get; }
    }
}
