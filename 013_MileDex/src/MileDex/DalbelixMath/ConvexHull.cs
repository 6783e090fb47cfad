using System.Collections.Generic;
using System.Linq;
using System.Windows;
using VevaInterfaces;

namespace MileDex.DalbelixMath
{
    /// <summary>
    /// The convex hull of a point set (Andrew's monotone chain), computed at construction. The hull
    /// is open: its first point is not repeated at the end.
    /// </summary>
    public class ConvexHull
    {
        private readonly List<Point> _hullPoints = new List<Point>();

        public ConvexHull(IEnumerable<Point> points)
        {
            var sorted = points.Distinct().OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
            if (sorted.Count < 3)
            {
                _hullPoints.AddRange(sorted);
                return;
            }

            // The lower chain left to right, then the upper chain right to left; each chain's last
            // point starts the other, so it is dropped once.
            AddChain(sorted);
            AddChain(Enumerable.Reverse(sorted).ToList());
            Hull = _hullPoints.Count >= 3 ? new Polygon(_hullPoints) : null;
        }

        /// <summary>
        /// The hull as a polygon; null when the points do not span an area.
        /// </summary>
        public IPolygon Hull { get; }

        public Point[] GetResultsAsArrayOfPoint() => _hullPoints.ToArray();

        private void AddChain(List<Point> sorted)
        {
            var chainStart = _hullPoints.Count;
            foreach (var point in sorted)
            {
                while (_hullPoints.Count - chainStart >= 2 && Cross(_hullPoints[_hullPoints.Count - 2], _hullPoints[_hullPoints.Count - 1], point) <= 0)
                    _hullPoints.RemoveAt(_hullPoints.Count - 1);
                _hullPoints.Add(point);
            }
            _hullPoints.RemoveAt(_hullPoints.Count - 1);
        }

        private static double Cross(Point o, Point a, Point b) => (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);
    }
}
