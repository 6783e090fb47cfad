/*
 * Declares the undo service contract: read-only lists of undo and redo descriptions, a
 * stack-change event, manual or automatic transactions over affected elements, and ways to hand
 * actions to the service.
 */
namespace UndoRedo.Contracts
{
    using System;
    using System.Collections.Generic;

    public interface IUndoService
    {
        IReadOnlyCollection<string> UndoActions { get; }
        
        IReadOnlyCollection<string> RedoActions { get; }

        event EventHandler UndoRedoStackChanged;

        IAutoTransaction StartAutoTransaction(string title, params IUndoAffectedElement[] affectedItems);

        IUndoTransaction StartTransaction(string title, params IUndoAffectedElement[] affectedItems);

        void Execute(IUndoableAction undoableAction);

        void Push(IUndoableAction undoableAction);

        string Undo();

        string Redo();

        void CleanUp();
    }
}
