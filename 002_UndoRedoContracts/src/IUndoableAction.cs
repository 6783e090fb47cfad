/*
 * Declares a disposable, described action listing its affected elements, with Do and Undo steps.
 */
namespace UndoRedo.Contracts
{
    using System;
    using System.Collections.Generic;

    public interface IUndoableAction : IDisposable
    {
        string Description { get; }

        IEnumerable<IUndoAffectedElement> AffectedElements { get; }

        void Do();

        void Undo();
    }
}
