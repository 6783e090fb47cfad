using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using VevaInterfaces;

namespace BriroNo.MouseGestures
{
    /// <summary>
    /// Moves elements by dragging them with the mouse.
    /// </summary>
    public sealed class DragMoveMouseGesture : DragMouseGesture
    {
        private readonly IMoveLogic _moveLogic;

        public DragMoveMouseGesture(IMoveLogic moveLogic, IInputElement referencElement)
        {
            PositionRelativeTo = referencElement;
            _moveLogic = moveLogic;
        }

        #region MouseAdapter

        protected override void OnDragStarted(MouseEventArgs e)
        {
            // Starts from StartPoint, not from where the threshold was crossed, so the first Move
            // already includes the threshold distance.
            _moveLogic.Start(StartPoint);
        }

        protected override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            if (!HasDragStarted)
            {
                return;
            }

            // Positions are relative to the reference element passed to the constructor.
            _moveLogic.Move(e.GetPosition(PositionRelativeTo));
        }

        protected override void OnStopped()
        {
            // A move that really started ends as one step of the move logic's history.
            if (HasDragStarted)
            {
                _moveLogic.Stop();
            }

            base.OnStopped();
        }

        #endregion
    }
}
