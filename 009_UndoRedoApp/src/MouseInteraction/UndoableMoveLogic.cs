/*
 * Decorates a move interaction so that a whole drag becomes one undo step. Start captures a
 * snapshot of point lists from the originator before delegating, Move only records the latest
 * target, and Stop snapshots the state again and registers an action whose redo and undo restore
 * those two snapshots. Optional callbacks, set fluently, run around each restore, before Start and
 * after a recorded Stop. Cancel discards the start snapshot, so a following Stop records nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows;
using CommonLightweightUtils;
using UndoRedo.Contracts;
using UndoRedo.Core.Actions;
using UndoRedo.Core.Additional;
using UndoRedo.Core.Extensions;
using VevaInterfaces;

namespace UndoRedo.App.MouseInteraction
{
    public class UndoableMoveLogic<TDecorated> : IMoveLogic, IUndoAffectedElement where TDecorated : IMoveLogic
    {
        private readonly IUndoService _undoService;
        private readonly TDecorated _decoratedMoveLogic;
        private readonly CommonLightweightUtils.Memento.IOriginator<IImmutableList<Point>> _originator;
        private Action _previewChangeAction;
        private Action _previewStartAction;
        private Action _postChangeAction;
        private Action _postStopAction;
        /// <summary>
        /// Non-null only between Start and Stop or Cancel; it marks a move in progress.
        /// </summary>
        private IImmutableList<Point> _initialMemento;
        /// <summary>
        /// Used only for the undo description; keeps its previous value, or the default point, when
        /// Move is not called.
        /// </summary>
        private Point _lastPoint;

        public UndoableMoveLogic(IUndoService undoService, TDecorated decoratedMoveLogic, CommonLightweightUtils.Memento.IOriginator<IImmutableList<Point>> originator)
        {
            _undoService = undoService;
            _decoratedMoveLogic = decoratedMoveLogic;
            _originator = originator;
        }


        public ICollection<ISelectable> SelectedItems { get; set; }
        public void Start(Point p)
        {
            _previewStartAction?.Invoke();

            // Taken after the preview start callback and before the wrapped logic moves anything.
            _initialMemento = _originator.GetMemento(); 

            _decoratedMoveLogic.Start(p);
        }

        public void Move(Point targetPoint)
        {
            _lastPoint = targetPoint;
            _decoratedMoveLogic.Move(targetPoint);
        }

        public void Stop()
        {
            // The wrapped logic finishes its move first, so the recorded end state includes it.
            _decoratedMoveLogic.Stop();

            // Without a Start, or after Cancel, nothing is recorded and the post-stop callback
            // does not run.
            if (_initialMemento == null)
            {
                return;
            }

            var lastMemento = _originator.GetMemento();
            // Copied to a local because the field is cleared at the end of Stop, while the undo
            // lambda runs later.
            var initialMemento = _initialMemento;

            // Redo restores the end snapshot and undo the start snapshot, each between the preview
            // and post change callbacks; the first and last delegates are empty.
            var commitedAction = new UndoableDeploymentAction<CommonLightweightUtils.Memento.IOriginator<IImmutableList<Point>>>("Undoable moving element",
                _originator,
                _ => { },
                doAction =>
                {
                    _previewChangeAction?.Invoke();
                    _originator.RestoreFromMemento(lastMemento);
                    _postChangeAction?.Invoke();
                },
                undoAction =>
                {
                    _previewChangeAction?.Invoke();
                    _originator.RestoreFromMemento(initialMemento);
                    _postChangeAction?.Invoke();
                },
                _ => {});


            // The last point's text is formatted into the resource string through ShortenFormat,
            // with 40 as its length argument.
            var desc = UndoRedo.App.Properties.Resources.MoveElementToWithArg.ShortenFormat(_lastPoint.ToString(), 40);
            using (var transaction = _undoService.StartAutoTransaction(desc, new UndoAffectedElementDecorator<CommonLightweightUtils.Memento.IOriginator<IImmutableList<Point>>>(_originator)))
            {
                _undoService.ExecuteCommitted(commitedAction, transaction );
            }


            _postStopAction?.Invoke();
            _initialMemento = null;
        }

        public void Cancel()
        {
            _initialMemento = null;
            _decoratedMoveLogic.Cancel();
        }



        public UndoableMoveLogic<TDecorated> WithPreviewChangeAction(Action previewChangeAction)
        {
            _previewChangeAction = previewChangeAction;
            return this;
        }

        public UndoableMoveLogic<TDecorated> WithPostChangeAction(Action postChangeAction)
        {
            _postChangeAction = postChangeAction;
            return this;
        }

        public UndoableMoveLogic<TDecorated> WithPreviewStartAction(Action previewStartAction)
        {
            _previewStartAction = previewStartAction;
            return this;
        }

        public UndoableMoveLogic<TDecorated> WithPostStopAction(Action postStopAction)
        {
            _postStopAction = postStopAction;
            return this;
        }

    }
}
