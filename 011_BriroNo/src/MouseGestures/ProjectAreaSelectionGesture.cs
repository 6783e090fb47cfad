/*
 * Draws a rectangular area selection on the map while the mouse is dragged, as a polygon from the
 * start point to the current point. On mouse up, a click without dragging clears the area
 * selection and a real drag evaluates it. Either way the selection contour is cleared and the
 * gesture stops. Stopping drops the map reference, so the gesture acts on its map for one run
 * only.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using VevaInterfaces;
using VevaInterfaces.Services;
using MileDex.DalbelixMath;

namespace BriroNo.MouseGestures
{
    public sealed class ProjectAreaSelectionGesture : DragMouseGesture
    {
        private IMapPane _map;

        public ProjectAreaSelectionGesture(IMapPane map)
        {
            _map = map ?? throw new System.ArgumentNullException(nameof(map));
            PositionRelativeTo = map;
        }
        #region MouseAdapter

        protected override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            if (IsStarted && HasDragStarted)
            {
                Point endPoint = e.GetPosition(_map);

                // This Rect constructor orders the corners, so a drag in any direction gives a
                // positive size.
                Rect rect = new Rect(StartPoint, endPoint);
                var polygonPoints = rect.ToList();
                var areaPolygon = new Polygon(polygonPoints);
                _map.SetAreaSelection(areaPolygon);
            }
        }

        protected override void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!HasDragStarted)
            {
                _map.SetAreaSelection(null);
            }
            else
            {
                // Runs only after a real drag, on the area last set during movement.
                _map.EvaluateDipole();
            }

            _map.ClearSelectionAreaViewContour();
            Stop();
        }

        protected override void OnStopped()
        {
            _map = null;
            base.OnStopped();
        }
        #endregion
    }
}
