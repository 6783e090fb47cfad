/*
 * Extracts values of type T from objects that either are T or carry a T as payload through
 * IHavePayload<T> or IHavePayload. The sequence overloads drop elements for which nothing was
 * found.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace CommonLightweightUtils.Payload
{
    public static class HavePayloadExtensions
    {
        public static IEnumerable<T> SelfOrPayloadOfType<T>(this IEnumerable<object> source) where T : class =>
            source
                .Select(src => src.TryGetSelfOrPayloadOfType<T>())
                .Where(elem => elem != null);

        public static IImmutableList<T> SelfOrPayloadOfType<T>(this IImmutableList<object> source) where T : class =>
            source
                .Select(src => src.TryGetSelfOrPayloadOfType<T>())
                .Where(elem => elem != null)
                .ToImmutableList();

        /// <summary>
        /// Checks in order: the object itself, then a typed payload, then an untyped payload cast
        /// to T; a null source gives null.
        /// </summary>
        public static T TryGetSelfOrPayloadOfType<T>(this object source) where T : class =>
            source as T 
            ?? ((source as IHavePayload<T>)?.Payload)
            ?? ((source as IHavePayload)?.Payload as T);

        public static IEnumerable<T> TryGetSelfAndPayloadOfType<T>(this IHavePayload<T[]> source) where T : class
        {
            // Yields source as T first, which is null when the carrier itself is not T, then walks
            // the payload depth-first. For carrier S holding [a, C], where C holds [b], the output
            // is S as T, a, C as T, b.
            yield return source as T;
            foreach (var elem in source.Payload)
            {
                var payloadCarrier = elem as IHavePayload<T[]>;
                if (payloadCarrier != null)
                {
                    foreach (var subChild in TryGetSelfAndPayloadOfType<T>(payloadCarrier))
                    {
                        yield return subChild;
                    }
                }
                else
                {
                    yield return elem;
                }
            }
        }
    }
}
