using System;

namespace UndoRedo.Core.Actions
{
    /// <summary>
    /// UndoableActionBuilder that is used to create the typed UndoableActionBuilder and reduce the need for extra classes
    /// </summary>
    public static class UndoableActionBuilderFactory
    {
        public static UndoableActionBuilder<T> CreateUndoableActionBuilder<T>(T contextItem) where T : class
        {
            return new UndoableActionBuilder<T>(contextItem);
        }

        /// <summary>
        /// Plain shortcut with no preview or post steps.
        /// </summary>
        public static UndoableActionBuilder<T> CreateUndoableActionBuilder<T>(this T contextItem, Action<T> doAction, Action<T> undoAction, Action<T> finalizationAction)
            where T : class
        {
            return new UndoableActionBuilder<T>(contextItem)
                .WithDoAction(doAction)
                .WithUndoAction(undoAction)
                .WithFinalizationAction(finalizationAction);
        }

        /// <summary>
        /// Hack: Is needed to ensure that the Disposal of the Scope/Lifecycle Kontext is called during the Undo Stack was executing Redo action and than the Disposal/Finalization Action needs to be delayed and called once anyway 
        /// </summary>
        public static UndoableActionBuilder<T> CreateInUseAwareUndoableActionBuilder<T>(T contextItem, Action<T> doAction, Action<T> undoAction, Action<T> finalizationAction,
            bool usesContextItemsOnDo = false) where T : class
        {
            // Captured local shared by all three closures. Every Do or Undo flips it, so with
            // usesContextItemsOnDo false: after Do it is true, after Undo it is false again.
            bool isInUse = usesContextItemsOnDo;
            return new UndoableActionBuilder<T>(contextItem).WithDoAction(doScope =>
                {
                    isInUse = !isInUse;

                    doAction(doScope);
                })
                .WithUndoAction(undoScope =>
                {
                    isInUse = !isInUse;

                    undoAction(undoScope);
                })
                .WithFinalizationAction(finalizeScope =>
                {
                    // Finalization only runs when the flag is false. With an initial false,
                    // disposing after Do skips the finalization action and disposing after Undo
                    // runs it.
                    if (!isInUse)
                    {
                        finalizationAction(finalizeScope);
                    }
                });
        }
    }
}
