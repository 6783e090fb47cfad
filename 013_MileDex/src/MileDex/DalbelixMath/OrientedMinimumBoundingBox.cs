/*
 * Finds the smallest-area rectangle, possibly rotated, that encloses the vertices of a ConvexHull,
 * using rotating calipers. A four-vertex hull that is already a rectangle is returned as is.
 * Otherwise the constructor places four calipers on the extreme-x and extreme-y vertices, scores
 * an axis-aligned first rectangle, and then calls CheckNextEdge once per vertex. Each step picks
 * one caliper and turns all four lines to match its edge; UpdateBoundingRectangle turns the lines
 * into corners and keeps the smallest area in BestRectangle. The methods share the caliper
 * indexes, the chosen caliper and the best area, so they must run in that order.
 */
using System;
using System.Windows;
using VevaInterfaces;

namespace MileDex.DalbelixMath
{
    internal class OrientedMinimumBoundingBox
    {
        /// <summary>
        /// Vertex indexes into _points for the four calipers, in the order min-x, max-y, max-x,
        /// min-y.
        /// </summary>
        private readonly int[]   _caliperControlPoints = new int[4];
        private readonly bool[]  _edgeChecked;
        private readonly Point[] _points;
        /// <summary>
        /// Starts at MaxValue so that the first finite candidate area always becomes the best.
        /// </summary>
        private          double    _bestArea    = double.MaxValue;
        private          double    _currentArea = double.MaxValue;
        /// <summary>
        /// Index 0–3 of the caliper chosen by the last step; -1 means none has been chosen yet.
        /// </summary>
        private          int     _currentControlPoint;
        private readonly int     _numPoints;
        public           IOrientedRect BestRectangle { get; private set; }

        public OrientedMinimumBoundingBox(ConvexHull convexHull){
            _points    = convexHull.GetResultsAsArrayOfPoint();
            _numPoints = _points.Length;
            // The shortcut leaves BestRectangle as the hull itself and skips the sweep, so the
            // caliper state is never set up.
            if (_numPoints == 4){
                var poly = new Polygon(_points);
                if (poly.IsRectangle()){
                    BestRectangle = new OrientedRect(_points);
                    return;
                }
            }

            // The comparisons are strict, so on ties each extreme keeps the lowest vertex index.
            double minx   = _points[0].X;
            double maxx   = minx;
            double miny   = _points[0].Y;
            double maxy   = miny;
            int    minidx = 0, maxidx = 0, minidy = 0, maxidy = 0;
            for (int i = 1; i < _numPoints; ++i){
                if (minx > _points[i].X){
                    minx   = _points[i].X;
                    minidx = i;
                }

                if (maxx < _points[i].X){
                    maxx   = _points[i].X;
                    maxidx = i;
                }

                if (miny > _points[i].Y){
                    miny   = _points[i].Y;
                    minidy = i;
                }

                if (maxy < _points[i].Y){
                    maxy   = _points[i].Y;
                    maxidy = i;
                }
            }

            _caliperControlPoints[0] = minidx;
            _caliperControlPoints[1] = maxidy;
            _caliperControlPoints[2] = maxidx;
            _caliperControlPoints[3] = minidy;

            _currentControlPoint = -1;
            _edgeChecked         = new bool[_numPoints];
            // Lines through the four extremes point along +y, +x, -y and -x, which gives the
            // axis-aligned bounding box as the first candidate.
            UpdateBoundingRectangle(_points[_caliperControlPoints[0]].X, _points[_caliperControlPoints[0]].Y, 0,   1,
                                    _points[_caliperControlPoints[1]].X, _points[_caliperControlPoints[1]].Y, 1,   0,
                                    _points[_caliperControlPoints[2]].X, _points[_caliperControlPoints[2]].Y, 0,   -1,
                                    _points[_caliperControlPoints[3]].X, _points[_caliperControlPoints[3]].Y, -1, 0);

            for (int i = 0; i < _numPoints; ++i){
                CheckNextEdge();
            }
        }


        private void CheckNextEdge(){
            // Moves the caliper chosen last time on to its next vertex, wrapping at the end; the
            // first call is skipped because the index is still -1.
            if (_currentControlPoint >= 0){
                _caliperControlPoints[_currentControlPoint] = (_caliperControlPoints[_currentControlPoint] + 1) % _numPoints;
            }

            double testDx0, testDy0;
            GetEdgeDirection(out testDx0, out testDy0, _caliperControlPoints[0]);

            double testDx1, testDy1;
            GetEdgeDirection(out testDx1, out testDy1, _caliperControlPoints[1]);

            double testDx2, testDy2;
            GetEdgeDirection(out testDx2, out testDy2, _caliperControlPoints[2]);

            double testDx3, testDy3;
            GetEdgeDirection(out testDx3, out testDy3, _caliperControlPoints[3]);

            // Each caliper's edge is rotated by its own quarter turn into one common frame, so
            // that all four can be compared. A candidate counts only if both components are
            // non-negative. Cross-multiplying (t0 * bestdpy < best * t1) compares x/y ratios
            // without dividing. The start (1, 0) lets the first candidate with a positive y pass.
            // For example, (1, 2) is taken first; then (1, 1) fails because 1 * 2 < 1 * 1 is
            // false, so the smaller ratio 0.5 wins.
            double best    = 1;
            double bestdpy = 0;
            int    newIdx  = -1;
            double t0      = testDx0, t1 = testDy0;
            double t2      = -testDy1, t3 = testDx1;
            double t4      = -testDx2, t5 = -testDy2;
            double t6      = testDy3, t7      = -testDx3;

            if (t0 >= 0 && t1 >= 0 && t0 * bestdpy < best * t1){
                best    = t0;
                bestdpy = t1;
                newIdx  = 0;
            }

            if (t2 >= 0 && t3 >= 0 && t2 * bestdpy < best * t3){
                best    = t2;
                bestdpy = t3;
                newIdx  = 1;
            }

            if (t4 >= 0 && t5 >= 0 && t4 * bestdpy < best * t5){
                best    = t4;
                bestdpy = t5;
                newIdx  = 2;
            }

            if (t6 >= 0 && t7 >= 0 && t6 * bestdpy < best * t7){
                newIdx = 3;
            }

            // If no caliper qualifies, the previous choice stays in place, and UpdateRect works
            // from it again.
            if (newIdx >= 0){
                _currentControlPoint            = newIdx;
                _edgeChecked[_caliperControlPoints[_currentControlPoint]] = true;
            }
            UpdateRect();
        }


        private void UpdateBoundingRectangle(double px0, double py0, double dx0, double dy0, double px1, double py1, double dx1,
                                             double dy1, double px2,
                                             double py2, double dx2, double dy2, double px3, double py3, double dx3, double dy3){
            var points = new Point[4];
            // Each corner is where the lines of two neighbouring calipers meet. Near-parallel
            // lines leave that corner at the default point of the new array.
            GetLineIntersection(px0, py0, px0 + dx0, py0 + dy0, px1, py1, px1 + dx1, py1 + dy1, ref points[0]);
            GetLineIntersection(px1, py1, px1 + dx1, py1 + dy1, px2, py2, px2 + dx2, py2 + dy2, ref points[1]);
            GetLineIntersection(px2, py2, px2 + dx2, py2 + dy2, px3, py3, px3 + dx3, py3 + dy3, ref points[2]);
            GetLineIntersection(px3, py3, px3 + dx3, py3 + dy3, px0, py0, px0 + dx0, py0 + dy0, ref points[3]);

            double ex  = points[0].X - points[1].X;
            double ey  = points[0].Y - points[1].Y;
            double e2x = points[1].X - points[2].X;
            double e2y = points[1].Y - points[2].Y;
            double el  = Math.Sqrt(ex * ex + ey * ey);
            double e2l = Math.Sqrt(e2x * e2x + e2y * e2y);

            // The area is the product of two adjacent side lengths. Only a strictly smaller area
            // replaces the best, so on ties the earlier rectangle is kept.
            _currentArea = el * e2l;
            if (_currentArea < _bestArea){
                _bestArea     = _currentArea;
                BestRectangle = new OrientedRect(points);
            }
        }


        private void UpdateRect(){
            if (_currentControlPoint != -1){
                // Takes the chosen caliper's edge and turns it back into caliper 0's frame, which
                // undoes the rotation from CheckNextEdge. The direction passed to that caliper
                // then equals its own edge; for case 1, (-dy, dx) is passed on as (dpy, -dpx) =
                // (dx, dy).
                int dx = _caliperControlPoints[_currentControlPoint];
                int dy = (dx + 1) % _numPoints;
                double dpx = _points[dy].X - _points[dx].X;
                double dpy = _points[dy].Y - _points[dx].Y;
                switch (_currentControlPoint){
                    case 1:
                        double tmp = dpx;
                        dpx = -dpy;
                        dpy = tmp;
                        break;
                    case 2:
                        dpx = -dpx;
                        dpy = -dpy;
                        break;
                    case 3:
                        double ptmp = dpx;
                        dpx = dpy;
                        dpy = -ptmp;
                        break;
                    case 0:
                        //Do nothing.
                        break;
                }

                // Directions turn by a quarter turn from one caliper to the next, which keeps the
                // four lines perpendicular in pairs.
                UpdateBoundingRectangle(_points[_caliperControlPoints[0]].X, _points[_caliperControlPoints[0]].Y, dpx, dpy,
                                        _points[_caliperControlPoints[1]].X, _points[_caliperControlPoints[1]].Y, dpy, -dpx,
                                        _points[_caliperControlPoints[2]].X, _points[_caliperControlPoints[2]].Y, -dpx, -dpy,
                                        _points[_caliperControlPoints[3]].X, _points[_caliperControlPoints[3]].Y, -dpy, dpx);
            }
        }


        private void GetEdgeDirection(out double dx, out double dy, int i){
            // The edge runs from vertex i to the next vertex; the last vertex wraps to vertex 0.
            int ni = (i + 1) % _numPoints;
            dx = _points[ni].X - _points[i].X;
            dy = _points[ni].Y - _points[i].Y;
        }


        /// <summary>
        ///     Given two infinite lines, each line described by two points, find the intersection point.
        ///     The intersection is left unchanged when the lines are (nearly) parallel.
        /// </summary>
        internal static void GetLineIntersection(double x1, double y1, double x2, double y2, double a1, double b1, double a2, double b2,
                                ref Point intersection){
            double t;
            double x112 = x2 - x1;
            double y112 = y2 - y1;
            double x123 = a2 - a1;
            double y123 = b2 - b1;
            double d    = x123 * y112 - y123 * x112;
            // Near-parallel lines would make t blow up, so the intersection is left unchanged
            // below this threshold, taken on the sine of their angle whatever the lengths of the
            // direction vectors.
            if (Math.Abs(d) > 0.0001 * Math.Sqrt((x112 * x112 + y112 * y112) * (x123 * x123 + y123 * y123))){
                // Here t is the position along the first line where it meets the second, and the
                // denominator equals -d. For example, (0,0)-(1,0) against (2,-1)-(2,1) gives d =
                // -2 and t = 4 / 2 = 2, so the point is (2, 0).
                t = (x123 * (y1 - b1) + y123 * (a1 - x1)) / (y123 * x112 - x123 * y112);

                intersection = new Point(x1 + t * x112, y1 + t * y112);
            }
        }
    }
}
