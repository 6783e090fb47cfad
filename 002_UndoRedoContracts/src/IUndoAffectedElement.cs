namespace UndoRedo.Contracts
{
    /// <summary>
    /// Marks an element whose changes an undoable action or transaction affects.
    /// </summary>
    public interface IUndoAffectedElement
    {
    }
}
