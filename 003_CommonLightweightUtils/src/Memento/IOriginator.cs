namespace CommonLightweightUtils.Memento
{
    /// <summary>
    /// Creates a memento of its state and restores that state from one.
    /// </summary>
    public interface IOriginator<TMemento>
    {
        TMemento GetMemento();

        void RestoreFromMemento(TMemento memento);
    }
}
