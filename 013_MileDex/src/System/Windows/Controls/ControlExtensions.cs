/*
 * Reads and writes the attached ScrollViewer scroll bar visibility properties on any control as a
 * (horizontal, vertical) pair. A caller can save the current pair, change it, and later restore
 * it.
 */
namespace System.Windows.Controls
{
    public static class ControlExtensions
    {
        public static Tuple<ScrollBarVisibility,ScrollBarVisibility> GetScrollBarVisibilities(this Control control)
        {
            // A null control gives null rather than a pair, and both setters ignore a null
            // control.
            if (control == null) return null;

            var hVis = (ScrollBarVisibility)control.GetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty);
            var vVis = (ScrollBarVisibility)control.GetValue(ScrollViewer.VerticalScrollBarVisibilityProperty);

            return new Tuple<ScrollBarVisibility, ScrollBarVisibility>(hVis, vVis);
        }

        public static void SetScrollBarVsisibilities(this Control control, Tuple<ScrollBarVisibility, ScrollBarVisibility> visibilities)
        {
            if (control == null) return;

            control.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, visibilities.Item1);
            control.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, visibilities.Item2);
        }

        public static void SetScrollBarVsisibilities(this Control control, ScrollBarVisibility scrollBarVisibility)
        {
            // Sets both directions to the same value, so Hidden becomes (Hidden, Hidden).
            SetScrollBarVsisibilities(control, new Tuple<ScrollBarVisibility, ScrollBarVisibility>(scrollBarVisibility, scrollBarVisibility));
        }
    }
}
