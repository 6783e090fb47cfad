using System.Windows;
using System.Windows.Input;

namespace BriroNo.Adorners
{
    public delegate void DragHandler<T>(DragListener<T> drag) where T : UIElement;

    /// <summary>
    /// Turns the mouse on a handle into a drag: pressing the left button starts it, moving changes
    /// it, releasing completes it, and Escape or a lost capture aborts it.
    /// </summary>
    public class DragListener<T> where T : UIElement
    {
        public DragListener(T target)
        {
            Target = target;
            target.Focusable = true;
            target.PreviewMouseLeftButtonDown += OnMouseDown;
            target.PreviewMouseMove += OnMouseMove;
            target.PreviewMouseLeftButtonUp += OnMouseUp;
            target.LostMouseCapture += OnLostMouseCapture;
            target.PreviewKeyDown += OnKeyDown;
        }

        public event DragHandler<T> Started;
        public event DragHandler<T> Changed;
        public event DragHandler<T> Completed;
        public event DragHandler<T> Aborted;

        public T Target { get; }

        public bool IsActive { get; private set; }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (IsActive || !Target.CaptureMouse()) return;
            IsActive = true;
            Target.Focus();
            Started?.Invoke(this);
            e.Handled = true;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (IsActive)
                Changed?.Invoke(this);
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsActive) return;
            // Cleared before the capture goes, so the lost capture is not taken for an abort.
            IsActive = false;
            Target.ReleaseMouseCapture();
            Completed?.Invoke(this);
            e.Handled = true;
        }

        private void OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            if (!IsActive) return;
            IsActive = false;
            Aborted?.Invoke(this);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (IsActive && e.Key == Key.Escape)
                Target.ReleaseMouseCapture();
        }
    }
}
