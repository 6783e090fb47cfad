/*
 * Owns an undo service and exposes its undo and redo operations, reporting each stack change
 * through the callback given at construction. Disposing unsubscribes that handler and then
 * disposes the service, in that order, so events raised during the service's teardown do not reach
 * the callback.
 */
using System;
using System.Collections.Generic;
using CommonLightweightUtils.Dispose;
using UndoRedo.Core.Engine;

namespace UndoRedo.App.ServiceInteraction
{
    public class UndoRedoController : IDisposable
    {
        private readonly Action _onUndoRedoStackChangedAction;

        private readonly DisposeHandle _disposeHandle;

        public UndoRedoController(string undoTempFolder, Action onUndoRedoStackChangedAction)
        {
            UndoTempFolder = undoTempFolder;
            _onUndoRedoStackChangedAction = onUndoRedoStackChangedAction;
            UndoService = new UndoService();



            // Subscribed right after creation so no stack change is missed; the callback is
            // invoked without a null check, so it must be supplied.
            UndoService.UndoRedoStackChanged += this.HandleUndoRedoStackChanges;

            this._disposeHandle = new DisposeHandle(() =>
                {
                    UndoService.UndoRedoStackChanged -= this.HandleUndoRedoStackChanges;
                    UndoService.Dispose();
                });
        }


        public string UndoTempFolder { get; }
        public UndoService UndoService { get; }

        /// <summary>
        /// Read through to the service on each access, not cached.
        /// </summary>
        public IReadOnlyCollection<string> UndoActions => UndoService.UndoActions;

        public IReadOnlyCollection<string> RedoActions => UndoService.RedoActions;


        public void Undo()
        {
            UndoService.Undo();
        }

        public bool CanUndo()
        {
            return UndoService.CanUndo;
        }

        public void Redo()
        {
            UndoService.Redo();
        }

        public bool CanRedo()
        {
            return UndoService.CanRedo;
        }

        private void HandleUndoRedoStackChanges(object sender, EventArgs e)
        {
            _onUndoRedoStackChangedAction();
        }

        

        public IReadOnlyCollection<string> UndoAll()
        {
            return UndoService.UndoAll();
        }

        /// <summary>
        /// The amount is passed straight to the service; any range handling and the returned action
        /// list come from it.
        /// </summary>
        public IReadOnlyCollection<string> BulkUndo(int amount)
        {
            return UndoService.BulkUndo(amount);
        }

        public IReadOnlyCollection<string> BulkRedo(int amount)
        {
            return UndoService.BulkRedo(amount);
        }

        public void Dispose()
        {
            this._disposeHandle.Dispose();
        }
    }
}
