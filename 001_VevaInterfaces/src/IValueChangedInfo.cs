/*
 * Covariant pair of old and new values describing a change.
 */
namespace VevaInterfaces
{
    public interface IValueChangedInfo<out TType>
    {
        TType OldValue { get; }

        TType NewValue { get; }
    }
}
