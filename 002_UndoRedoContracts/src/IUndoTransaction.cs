namespace UndoRedo.Contracts
{
    public interface IUndoTransaction
    {
        string Description { get; }

        bool IsCommited { get; }

        /// <remarks>
        /// Empty in this context means, that no undoable actions have been added.
        /// A transaction with actions executed and undone (e.g. reset) is still considered empty!
        /// </remarks>
        bool IsEmpty { get; }

        /// <summary>
        /// IsEmpty turns false once an action is added here, even if it is later undone.
        /// </summary>
        void Execute(IUndoableAction undoableAction);

        void Rollback();

        void Commit();
    }
}
