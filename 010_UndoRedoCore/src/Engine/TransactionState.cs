namespace UndoRedo.Core.Engine
{
    /// <summary>
    /// Represents the current state of the transaction. 
    /// </summary>
    internal enum TransactionState
    {
        /// <summary>
        /// The transaction is open. 
        /// </summary>
        Open,

        /// <summary>
        /// The transaction was completed successfully and the changes should be applied permanently.
        /// </summary>
        Completed,

        /// <summary>
        /// The transaction was undone and all changes should be reverted.
        /// </summary>
        Undone,

        /// <summary>
        /// The transaction completed with an error.
        /// </summary>
        Failed,

        /// <summary>
        /// The transaction was disposed and all resources belonging to the transaction were freed. The transaction cannot be used anymore.
        /// </summary>
        Disposed
    }
}
