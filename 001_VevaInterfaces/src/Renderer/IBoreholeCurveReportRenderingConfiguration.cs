/*
 * Rendering configuration whose only member is the rendering size.
 */
namespace VevaInterfaces.Renderer
{
    using System.Windows;

    public interface IBoreholeCurveReportRenderingConfiguration
    {
        Size RenderingSize { get; }
    }
}
