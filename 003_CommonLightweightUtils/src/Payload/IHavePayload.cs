namespace CommonLightweightUtils.Payload
{
    public interface IHavePayload
    {
        object Payload { get; }
    }

    /// <summary>
    /// Does not extend <see cref="IHavePayload"/>: implementers declare only the typed payload.
    /// </summary>
    public interface IHavePayload<out T>
    {
        T Payload { get; }
    }
}
