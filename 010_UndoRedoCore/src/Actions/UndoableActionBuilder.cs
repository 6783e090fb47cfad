/*
 * Collects preview, main and post parts for the do, undo and finalization phases of one context
 * item, then turns them into an UndoableUnitAction. Each With method forwards to one
 * PreviewPostActionBuilder and returns this same builder, so calls chain in any order. Build then
 * asks each inner builder for its combined action and passes the three results to the unit action.
 */
using CommonLightweightUtils.Execution;
using System;
using UndoRedo.Contracts;

namespace UndoRedo.Core.Actions
{
    /// <summary>
    /// UndoableActionBuilder that is used to create a new IUndoableAction and reduce the need for extra classes
    /// </summary>
    public class UndoableActionBuilder<T> where T : class
    {
        private readonly T _contextItem;
        /// <summary>
        /// The three builders are kept separate, and each With method touches exactly one of them,
        /// so the do, undo and finalization chains never mix.
        /// </summary>
        private readonly PreviewPostActionBuilder<T> _doActionBuilder = new PreviewPostActionBuilder<T>();
        private readonly PreviewPostActionBuilder<T> _undoActionBuilder = new PreviewPostActionBuilder<T>();
        private readonly PreviewPostActionBuilder<T> _itemFinalizationActionBuilder = new PreviewPostActionBuilder<T>();
        private string _description;

        public UndoableActionBuilder(T contextItem)
        {
            // A null context is rejected here, so Build never receives a null element.
            _contextItem = contextItem ?? throw new ArgumentNullException(nameof(contextItem));
        }

        public UndoableActionBuilder<T> WithDescription(string description)
        {
            // Null, empty or whitespace-only text throws, and the exception message is the
            // rejected text itself.
            if (string.IsNullOrWhiteSpace(description))
            {
                throw new ArgumentException(description);
            }

            _description = description;
            return this;
        }

        public UndoableActionBuilder<T> WithPreviewDoAction(Action<T> previewDoAction)
        {
            _doActionBuilder.WithPreviewAction(previewDoAction);
            return this;
        }

        public UndoableActionBuilder<T> WithDoAction(Action<T> doAction)
        {
            _doActionBuilder.WithAction(doAction);
            return this;
        }

        public UndoableActionBuilder<T> WithPostDoAction(Action<T> postDoAction)
        {
            _doActionBuilder.WithPostAction(postDoAction);
            return this;
        }

        public UndoableActionBuilder<T> WithPreviewUndoAction(Action<T> previewUndoAction)
        {
            _undoActionBuilder.WithPreviewAction(previewUndoAction);
            return this;
        }

        public UndoableActionBuilder<T> WithUndoAction(Action<T> undoAction)
        {
            _undoActionBuilder.WithAction(undoAction);
            return this;
        }

        public UndoableActionBuilder<T> WithPostUndoAction(Action<T> postUndoAction)
        {
            _undoActionBuilder.WithPostAction(postUndoAction);
            return this;
        }

        /// <summary>
        /// The finalization parts become the UndoableUnitAction's finalization action, which that
        /// class runs from its Dispose.
        /// </summary>
        public UndoableActionBuilder<T> WithPreviewFinalizationAction(Action<T> itemPreviewDisposeAction)
        {
            _itemFinalizationActionBuilder.WithPreviewAction(itemPreviewDisposeAction);
            return this;
        }

        public UndoableActionBuilder<T> WithFinalizationAction(Action<T> finalizationAction)
        {
            _itemFinalizationActionBuilder.WithAction(finalizationAction);
            return this;
        }

        public UndoableActionBuilder<T> WithPostFinalizationAction(Action<T> itemPostDisposeAction)
        {
            _itemFinalizationActionBuilder.WithPostAction(itemPostDisposeAction);
            return this;
        }

        public UndoableUnitAction<T> Build()
        {
            // If no description was set, _description is still null and the fixed text "Undoable
            // action" is used. Build may be called more than once, and each call constructs a new
            // UndoableUnitAction over the same context item.
            return new UndoableUnitAction<T>(string.IsNullOrWhiteSpace(_description) ? "Undoable action" : _description,
                _contextItem,
                _doActionBuilder.Build(),
                _undoActionBuilder.Build(),
                _itemFinalizationActionBuilder.Build());
        }
    }
}
