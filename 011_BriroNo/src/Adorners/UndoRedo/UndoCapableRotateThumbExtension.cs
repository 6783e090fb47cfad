/*
 * Makes a finished rotation drag undoable, using the element's angle as the saved state. The base
 * class runs the drag. Start saves the angle, abort drops it, and completion records one step
 * whose do and undo restore the end or the start angle.
 */
using CommonLightweightUtils.Memento;
using UndoRedo.Contracts;
using UndoRedo.Core;
using UndoRedo.Core.Actions;
using UndoRedo.Core.Additional;
using UndoRedo.Core.Extensions;
using BriroNo.AdditionalThumbs;
using VevaInterfaces;
using MileDex;
using MileDex.Properties;
using MileDex.WPF;

namespace BriroNo.Adorners.UndoRedo
{
    [UsedImplicitly]
    public class UndoCapableRotateThumbExtension : RotateThumbExtension, IOriginator<double>, IUndoCapableExtension
    {
        readonly IUndoService _undoService;
        /// <summary>
        /// Null means no rotation drag is active, and completion then records nothing.
        /// </summary>
        private double? _initialMemento;
        public UndoCapableRotateThumbExtension(IExtensible extendedItem, IUndoService undoService) : base(extendedItem)
        {
            _undoService = undoService;
        }

        protected override void OnDragRotateStarted(DragListener<RotateThumb> drag)
        {
            base.OnDragRotateStarted(drag);
            // Taken after the base handler has run.
            _initialMemento = GetMemento();
        }

        protected override void OnDragAborted(DragListener<RotateThumb> drag)
        {
            _initialMemento = null;
            base.OnDragAborted(drag);
        }

        protected override void OnDragRotateCompleted(DragListener<RotateThumb> drag)
        {
            if (!_initialMemento.HasValue) return;

            // Both angles are held in locals, so the recorded step keeps them after the field is
            // cleared.
            var initialMemento = _initialMemento.Value;
            var lastMemento = GetMemento();

            // Lists this extension as the affected element. doOnce and finalization do nothing,
            // and do and undo each refresh the adorner after setting the angle.
            using (var transaction = _undoService.StartAutoTransaction(Properties.Resources.RotateElement,
                new IUndoAffectedElement[] { new UndoAffectedElementDecorator<IOriginator<double>>(this) }))
            {
                _undoService.ExecuteCommitted(
                    new UndoableDeploymentAction<IOriginator<double>>(
                        "Undoable rotating element",
                        this,
                        doOnceCtx => { },
                        doAction =>
                        {
                            doAction.RestoreFromMemento(lastMemento);
                            UpdateAccordingElementAdorner();
                        },
                        undoAction =>
                        {
                            undoAction.RestoreFromMemento(initialMemento);
                            UpdateAccordingElementAdorner();
                        },
                        finalizationAction => { }
                        ),
                    transaction
                    );
            }
            _initialMemento = null;
        }

        public double GetMemento() => ExtendedItem.Angle;

        public void RestoreFromMemento(double memento) => ExtendedItem.Angle = memento;
    }
}
