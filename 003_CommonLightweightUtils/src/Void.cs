/*
 * Sealed type with no state, so any instance is interchangeable with any other.
 */
namespace CommonLightweightUtils
{
    public sealed class Void
    {
        public Void()
        {
        }
    }
}
