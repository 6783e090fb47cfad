namespace UndoRedo.Contracts
{
    using System;

    /// <summary>
    /// Represents an automatically started transaction implicitly containing all changes detected by the service.
    /// </summary>
    public interface IAutoTransaction : IDisposable
    {
        /// <summary>
        /// Gets the description of the transaction, initially passed as title.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Suggests an automatic commit of the transaction. Iff no exception is present the transaction is committed.
        /// </summary>
        void SuggestAutoCommit();
    }
}
