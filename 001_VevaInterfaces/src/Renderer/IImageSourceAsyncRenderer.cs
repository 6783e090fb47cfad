/*
 * Asynchronously renders an ImageSource from a context and a parameter, both contravariant.
 */
namespace VevaInterfaces.Renderer
{
    using System.Threading.Tasks;
    using System.Windows.Media;

    public interface IImageSourceAsyncRenderer<in TContext, in TParam>
    {
        Task<ImageSource> RenderAsync(TContext context, TParam param);
    }
}
