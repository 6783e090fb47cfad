/*
 * Generic factory method returning an instance of the requested renderer type.
 */
namespace VevaInterfaces.Renderer
{
    public interface IProjectReportRendererFactory
    {
        TRendererFactory TryCreateRenderer<TRendererFactory>();
    }
}
