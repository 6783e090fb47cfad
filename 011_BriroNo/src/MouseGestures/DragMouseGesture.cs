/*
 * Base class for mouse-drag gestures on a map control. Start captures the mouse, subscribes to
 * mouse and drag-drop events and records the start point. A move past the system minimum drag
 * distance sets HasDragStarted and calls OnDragStarted once. Mouse up, lost capture or a drop
 * calls Stop, which releases capture, unsubscribes, runs OnStopped and may restore the cursor.
 * Subclasses add behaviour by overriding the virtual hooks.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using VevaInterfaces.Services;

namespace BriroNo.MouseGestures
{
    public abstract class DragMouseGesture
    {
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        protected UIElement MapControl;

        protected Point StartPoint;
        protected bool HasDragStarted;
        protected Cursor FeedbackCursor = Cursors.Hand;
        protected Cursor InitialCursor = Cursors.Arrow;
        protected IInputElement PositionRelativeTo;
        protected bool IsStarted;
        protected bool GiveCursorFeedback;
        
        public void Start(UIElement mapControl, MouseButtonEventArgs e = null)
        {
            // Uses the event's position when an event is given, otherwise the current mouse
            // position, both relative to the control.
            Start(mapControl, e?.GetPosition(mapControl) ?? Mouse.GetPosition(mapControl));
        }
        
        public void Start(UIElement mapControl, Point startPoint)
        {
            if (IsStarted)
            {
                throw new InvalidOperationException("Gesture was already started");
            }

            MapControl = mapControl ?? throw new ArgumentNullException(nameof(mapControl));

            // Set after the argument check, so a failed start leaves the gesture startable, and
            // before capturing so that Stop in the failure branch passes its guard and runs
            // OnStopped.
            IsStarted = true;

            // If capture is refused, no handlers are attached and Stop undoes the start at once.
            if (MapControl.CaptureMouse())
            {
                RegisterEvents();

                // Cleared here as well as in OnStopped, because one instance can be started again
                // after it stops.
                HasDragStarted = false;

                StartPoint = startPoint;

                // Subclasses receive the start point through the same hook that a later DragEnter
                // uses.
                OnDragEntered(startPoint);
            }
            else
            {
                Stop();
            }
        }

        /// <summary>
        /// Must attach exactly the handlers that UnRegisterEvents detaches, or the control keeps
        /// calling into a stopped gesture.
        /// </summary>
        private void RegisterEvents()
        {
            MapControl.LostMouseCapture += OnLostMouseCapture;
            MapControl.MouseMove += OnMouseMove;
            MapControl.MouseUp += OnMouseUp;
            MapControl.DragEnter += OnDragEnter;
            MapControl.DragOver += OnDragOver;
            MapControl.Drop += OnDrop;
            MapControl.DragLeave += OnDragLeave;
        }
        #region Drag
        private void OnDragEnter(object sender, DragEventArgs e)
        {
            // Each re-enter after a DragLeave runs OnDragEntered again.
            OnDragEntered(e.GetPosition(MapControl));
        }

        protected virtual void OnDragLeave(object sender, DragEventArgs e)
        {
        }

        protected virtual void OnDrop(object sender, DragEventArgs dragEventArgs)
        {
            // A drop ends the gesture the same way a mouse up does.
            Stop();
        }

        protected virtual void OnDragOver(object sender, DragEventArgs e)
        {
        }
        #endregion

        private void UnRegisterEvents()
        {
            MapControl.LostMouseCapture -= OnLostMouseCapture;
            MapControl.MouseMove -= OnMouseMove;
            MapControl.MouseUp -= OnMouseUp;
            MapControl.DragEnter -= OnDragEnter;
            MapControl.DragOver -= OnDragOver;
            MapControl.Drop -= OnDrop;
            MapControl.DragLeave -= OnDragLeave;
        }

        private void OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            Stop();
        }

        protected virtual void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            Stop();
        }

        /// <summary>
        /// Ends a running gesture. A second call does nothing.
        /// </summary>
        protected void Stop()
        {
            if (!IsStarted)
            {
                return;
            }

            // Cleared before capture is released, so a LostMouseCapture raised by the release
            // re-enters Stop and returns at the guard.
            IsStarted = false;

            MapControl.ReleaseMouseCapture();
            UnRegisterEvents();
            OnStopped();

            // The cursor is restored only with cursor feedback on. InitialCursor stays Arrow
            // unless a started drag saved the map's cursor.
            if (MapControl as IMapPane is { } mapControl && GiveCursorFeedback)
            {
                mapControl.Cursor = InitialCursor;
            }
        }

        protected virtual void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Either axis reaching its system threshold is enough, so a purely horizontal or
            // purely vertical move can start the drag.
            if (!HasDragStarted 
                && (Math.Abs((e.GetPosition(PositionRelativeTo) - StartPoint).X) >= SystemParameters.MinimumHorizontalDragDistance
                    || Math.Abs((e.GetPosition(PositionRelativeTo) - StartPoint).Y) >= SystemParameters.MinimumVerticalDragDistance))
            {
                HasDragStarted = true;

                if (MapControl as IMapPane is { } mapControl && GiveCursorFeedback)
                {
                    // Keeps the map's cursor so Stop can put it back after the feedback cursor.
                    InitialCursor = mapControl.Cursor;
                    mapControl.Cursor = FeedbackCursor;
                }

                OnDragStarted(e);
            }

            // The map's mouse location is updated only while this control still holds capture.
            if (MapControl.IsMouseCaptured)
            {
                (MapControl as IMapPane)?.UpdateMouseLocation();
            }
        }

        /// <summary>
        /// Overrides that read HasDragStarted must do so before calling this base method, since it
        /// is cleared here.
        /// </summary>
        protected virtual void OnStopped()
        {
            HasDragStarted = false;
        }

        protected virtual void OnDragStarted(MouseEventArgs e)
        {
        }

        protected virtual void OnDragEntered(Point startPoint)
        {
        }
    }
}
