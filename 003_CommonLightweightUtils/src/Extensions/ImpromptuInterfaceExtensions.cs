/*
 * Returns the object wrapped by an ImpromptuInterface proxy as TTarget, or null if the element is
 * not a proxy or is the wrong type.
 */
using ImpromptuInterface;

namespace CommonLightweightUtils.Extensions
{
    public static class ImpromptuInterfaceExtensions
    {
        public static TTarget InferUnderlyingInstance<TSource, TTarget>(this TSource element)
            where TTarget : class
        {
            return (element as IActLikeProxy)?.Original as TTarget;
        }
    }
}
