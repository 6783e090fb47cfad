namespace CommonLightweightUtils.PropertyChanged
{
    public interface IPropertyValueChangedEventArgs
    {
        object OldValue { get; }

        object NewValue { get; }
    }

    public interface IPropertyValueChangedEventArgs<out T> : IPropertyValueChangedEventArgs
    {
        new T OldValue { get; }

        new T NewValue { get; }
    }
}
