using System;
using UndoRedo.Contracts;
using System.Collections.Generic;

namespace UndoRedo.Core.Actions
{
    /// <summary>
    /// Empty Undoable Action Implementation which can be used as null object
    /// </summary>
    public class EmptyUndoableAction : IUndoableAction
    {
        /// <summary>
        /// Shared instance with an empty description. The field is public and not readonly, so it
        /// can be replaced.
        /// </summary>
        public static EmptyUndoableAction Instance = new EmptyUndoableAction(string.Empty);

        public EmptyUndoableAction(string description)
        {
            Description = description;
        }

        public void Dispose()
        {
            //empty does not need a dispose
        }

        public string Description { get; }
        public IEnumerable<IUndoAffectedElement> AffectedElements
        {
            get
            {
                // A new empty array on every read, so a caller can never change a shared list.
                return new IUndoAffectedElement[] { };
            }
        }

        public void Do()
        {
            //empty does nothing
        }

        public void Undo()
        {
            //empty undos nothing
        }
    }
}
