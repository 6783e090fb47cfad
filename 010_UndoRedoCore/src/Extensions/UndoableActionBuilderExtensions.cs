/*
 * Attaches an existing undoable action's Do, Undo and Dispose to a builder, either as its preview
 * hooks or as its post hooks. Each lambda ignores the argument the builder passes and calls the
 * captured action. The same builder is returned for chaining.
 */
using UndoRedo.Contracts;
using UndoRedo.Core.Actions;

namespace UndoRedo.Core.Extensions
{
    public static class UndoableActionBuilderExtensions
    {
        public static UndoableActionBuilder<T> WithPreviewUndoableAction<T>(this UndoableActionBuilder<T> undoableActionBuilder, IUndoableAction undoableAction) where T : class
        {
            undoableActionBuilder.WithPreviewDoAction(_ => undoableAction.Do());
            undoableActionBuilder.WithPreviewUndoAction(_ => undoableAction.Undo());
            undoableActionBuilder.WithPreviewFinalizationAction(_ => undoableAction.Dispose());

            return undoableActionBuilder;
        }

        public static UndoableActionBuilder<T> WithPostUndoableAction<T>(this UndoableActionBuilder<T> undoableActionBuilder, IUndoableAction undoableAction) where T : class
        {
            undoableActionBuilder.WithPostDoAction(_ => undoableAction.Do());
            undoableActionBuilder.WithPostUndoAction(_ => undoableAction.Undo());
            undoableActionBuilder.WithPostFinalizationAction(_ => undoableAction.Dispose());

            return undoableActionBuilder;
        }
    }
}
