/*
 * Wraps resize-thumb dragging in an undo transaction: a drag start opens it, each drag change
 * executes an undoable resize action while it is open, an abort rolls it back and completion
 * commits it. The location, height and width snapshot is what the actions store and restore.
 */
using CommonLightweightUtils.Memento;
using UndoRedo.Contracts;
using UndoRedo.Core.Actions;
using UndoRedo.Core.Additional;
using VevaInterfaces;
using MileDex.WPF;

namespace BriroNo.Adorners.UndoRedo
{
    public class UndoCapableResizeThumbExtension : ResizeThumbExtension, IUndoCapableExtension, IOriginator<ResizeSizeMemento>
    {
        private readonly IUndoService _undoService;
        /// <summary>
        /// Open only between drag start and drag end; it is null otherwise, so an abort or
        /// completion without a start does nothing.
        /// </summary>
        private IUndoTransaction _activeTransaction;

        public UndoCapableResizeThumbExtension(IExtensible extendedItem, IUndoService undoService) : base(extendedItem)
        {
            _undoService = undoService;
        }

        protected override void OnDragStarted(DragListener<ResizeThumb> drag)
        {
            _activeTransaction = _undoService.StartTransaction("UndoableResizeThumbExtension",
                new UndoAffectedElementDecorator<IExtensible>(ExtendedItem));

            InitializeStartConditions();
        }

        protected override void OnDragChanged(DragListener<ResizeThumb> drag)
        {
            // Each drag step runs as its own action, with this extension passed as the originator
            // of the size snapshots; the callback re-lays the adorners afterwards.
            var resizeThumbAction = new UndoableCaretakerAction<UndoAffectedElementDecorator<IExtensible>, ResizeSizeMemento>(
                "ResizeThumb",
                new UndoAffectedElementDecorator<IExtensible>(ExtendedItem),
                item => Resize(item.Payload, CalculateResizeinfo(drag)),
                this,
                _ =>
                {
                    RefreshElementPresenter();
                });

            _undoService.Execute(resizeThumbAction);
        }

        protected override void OnDragAborted(DragListener<ResizeThumb> drag)
        {
            _activeTransaction?.Rollback();
            _activeTransaction = null;
        }

        protected override void OnDragCompleted(DragListener<ResizeThumb> drag)
        {
            _activeTransaction?.Commit();
            _activeTransaction = null;
        }

        public ResizeSizeMemento GetMemento()
        {
            return new ResizeSizeMemento(ExtendedItem.Location, ExtendedItem.Height, ExtendedItem.Width);
        }

        public void RestoreFromMemento(ResizeSizeMemento memento)
        {
            // Restores location, height and width together, so one snapshot fully resets the
            // element's box.
            ExtendedItem.Location = memento.Location;
            ExtendedItem.Height = memento.Height;
            ExtendedItem.Width = memento.Width;
        }
    }
}
