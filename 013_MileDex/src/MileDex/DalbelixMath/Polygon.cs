/*
 * A closed polygon of at least three points, kept in the base class point list, where every method
 * treats the last point as joined back to the first. It classifies shapes (convex, simple,
 * regular, rectangle, near-circular), measures them (perimeter, shoelace area, winding), and tests
 * containment and overlap by checking vertices with IsInsidePolygon and crossing edges with
 * Line.IntersectsWith. GetOrientedMinimumBoundingBox takes the convex hull of a slightly inflated
 * copy, asks CalcMinBoundingRectFromEdge for a box on each hull edge and keeps the smallest.
 * ToString names the shape from its point count and regularity.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using VevaInterfaces;
using VevaInterfaces.VevaTypes;
using System.Collections;


namespace MileDex.DalbelixMath
{
    public class Polygon : PolyObject, IPolygon
    {
        /// <summary>
        /// Builds Count edges on every read, the last one closing the ring: a triangle A, B, C
        /// gives AB, BC and CA.
        /// </summary>
        public Line[] Edges
        {
            get
            {
                var edges = new List<Line>();

                for (int i = 1; i < Count; i++)
                {
                    edges.Add(new Line(this[i - 1], this[i]));
                }

                edges.Add(new Line(this.Last(), this.First()));

                return edges.ToArray();
            }
        }

        /// <summary>
        /// The three named points meet the minimum size by themselves; any extra points follow in
        /// order.
        /// </summary>
        public Polygon(Point pointA, Point pointB, Point pointC, params Point[] additionalPoints)
            : base(new List<Point>(3 + additionalPoints.Length))
        {
            _points.Add(pointA);
            _points.Add(pointB);
            _points.Add(pointC);
            _points.AddRange(additionalPoints);
        }

        /// <summary>
        /// Fewer than three points are rejected, as SizeCheck does.
        /// </summary>
        public Polygon(IList<Point> points)
            : base(new List<Point>(points.Count))
        {
            if (points.Count < 3)
            {
                throw new ArgumentException("Polygons must have at least three points!");
            }

            _points.AddRange(points);
        }

        /// <summary>
        /// Corners go top-left, top-right, bottom-right, bottom-left, so with y pointing up the
        /// ring runs counterclockwise and IsClockwise returns false for it.
        /// </summary>
        public Polygon(Rect rect)
            : this(rect.TopLeft, rect.TopRight, rect.BottomRight, rect.BottomLeft)
        {
        }

        public Polygon(IOrientedRect rect)
            : this(rect.Corners)
        {
        }

        public Polygon(IPolygon polygon)
            : this(polygon.Points)
        {

        }

        /// <summary>
        /// Checks that every turn has the same sign: for each wrapped triple a, b, c it takes the
        /// cross product of c − b with a − b and compares its sign with the first triple's. A zero
        /// product counts as not positive, so a collinear triple matches only a ring whose first
        /// turn is also non-positive.
        /// </summary>
        public bool IsConvex()
        {
            int n = Count;
            if (n > 3) //three points are convex by definition
            {
                bool clockwise = false;

                for (int i = 0; i < n; i++)
                {
                    Point a = _points[i];
                    Point b = _points[(i + 1) % n]; //looping around the poly
                    Point c = _points[(i + 2) % n];

                    double dX1 = c.X - b.X;
                    double dY1 = c.Y - b.Y;

                    double dX2 = a.X - b.X;
                    double dY2 = a.Y - b.Y;

                    double crossProduct = dX1 * dY2 - dY1 * dX2;

                    if (i == 0)
                    {
                        clockwise = (crossProduct > 0);
                    }
                    else
                    {
                        bool newClockwise = (crossProduct > 0);
                        if (clockwise != newClockwise)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Tests every pair of non-neighbouring edges with Line.IntersectsWith and returns false on
        /// the first crossing; j starts two past i so the edge beginning at b is never paired with
        /// edge a–b.
        /// </summary>
        public bool IsSimple()
        {
            int ptCount = Count;
            if (ptCount > 3) //three points are simple by definition
            {
                for (int i = 0; i < ptCount - 2; i++)
                {
                    Point a = _points[i];
                    Point b = _points[i + 1];

                    // The closing edge from the last point back to the first is tested too, except
                    // against the first edge, which shares its start point.
                    for (int j = i + 2; j < ptCount; j++)
                    {
                        if (i == 0 && j == ptCount - 1)
                        {
                            continue;
                        }

                        Point c = _points[j];
                        Point d = j == ptCount -1  
                            ? _points[0] //close the poly if the j + 1 = pointCount (out of bounds)
                            : _points[j + 1]; 

                        Line ab = new Line(a, b);
                        Line cd = new Line(c, d);

                        if (ab.IntersectsWith(cd))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Regular means every edge has the length of edge 0–1 and every vertex triple gives the
        /// same CalculateAngle value as the first, both compared with IsEqual. Each triple is
        /// passed as the point, its next point and its previous point, wrapping at both ends;
        /// vertex 0 sets the reference and vertices 1 to Count − 1 are checked. A 1 by 2 rectangle
        /// fails at vertex 1, whose edge is 2 long.
        /// </summary>
        public bool IsRegular()
        {
            int ptCount = Count;

            Point v1 = _points[0];
            Point v2 = _points[1];
            Point v3 = _points[ptCount - 1]; //last point

            double edgeLength = v2.DistanceTo(v1);

            double angle = Line.CalculateAngle(v1.X, v1.Y, v2.X, v2.Y, v3.X, v3.Y);

            for (int i = 1; i < ptCount; i++)
            {
                v1 = _points[i];
                v2 = i == (ptCount - 1) ? _points[0] : _points[i + 1];
                v3 = _points[i - 1];

                bool equalSide = edgeLength.IsEqual(v2.DistanceTo(v1));
                bool equalAngle = angle.IsEqual(Line.CalculateAngle(v1.X, v1.Y, v2.X, v2.Y, v3.X, v3.Y));

                if (!equalSide || !equalAngle)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Interior angle of a regular n-gon in degrees, (n − 2) · 180 / n: a hexagon gives 4 · 180
        /// / 6 = 120. Any polygon that is not regular returns 0 instead.
        /// </summary>
        public double CalculateInteriorAngle()
        {
            if (!IsRegular())
            {
                return 0;
            }

            double doubleCount = _points.Count;

            return (doubleCount - 2) * 180 / (doubleCount);
        }

        public bool IsRectangle()
        {
            if (Count != 4)
            {
                return false;
            }

            // The test looks at one corner, the CalculateAngle magnitude for point 0 with points 1
            // and 3, which must be close to 90, and at one pair of opposite sides, 0–1 and 2–3,
            // which must have equal lengths.
            return Math.Abs(Line.CalculateAngle(_points[0].X, _points[0].Y, _points[1].X, _points[1].Y, _points[3].X, _points[3].Y))
                .IsClose(90)
                && (_points[0].DistanceTo(_points[1]) - _points[2].DistanceTo(_points[3])).IsClose(0);
        }

        /// <summary>
        /// Near-circular here means at least eight points whose vertex angles all match one
        /// reference value.
        /// </summary>
        public bool IsCircle()
        {
            if (Count < 8)
            {
                return false;
            }

            // The reference comes from the last point, point 0 and point Count − 2 in that order;
            // the loop then passes vertices 0 through Count − 3, each with its previous and next
            // point, and compares with IsClose.
            var angle = Line.CalculateAngle(_points[Count - 1].X, _points[Count - 1].Y, _points[0].X, _points[0].Y, _points[Count - 2].X, _points[Count - 2].Y);

            for (int i = 0; i < Count - 2; i++)
            {
                var first = i == 0 ? Count - 1 : i - 1;
                var second = i + 1;

                if (!Line.CalculateAngle(_points[i].X, _points[i].Y, _points[first].X, _points[first].Y, _points[second].X, _points[second].Y)
                    .IsClose(angle))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Starts with the closing edge, last point to first, then adds the consecutive edges: a
        /// unit square gives 1 + 1 + 1 + 1 = 4.
        /// </summary>
        public double GetPerimeter()
        {
            double perimeter = _points[0].DistanceTo(_points[_points.Count - 1]);

            for (int j = 0; j < _points.Count - 1; j++)
            {
                perimeter += _points[j].DistanceTo(_points[j + 1]);
            }

            return perimeter;
        }

        /// <summary>
        /// Shoelace sum over edges of (x_prev + x) · (y_prev − y), which equals minus twice the
        /// signed area with y pointing up. A non-negative sum means clockwise in that frame, a
        /// y-down view shows the opposite turn, and a zero-area ring counts as clockwise. For
        /// (0,0), (1,0), (1,1), (0,1) the only non-zero term is (1 + 1) · (0 − 1) = −2, so the
        /// result is false.
        /// </summary>
        public bool IsClockwise()
        {
            double sum = 0;

            var previous = Count - 1;

            for (int i = 0; i < Count; i++)
            {
                sum += (_points[previous].X + _points[i].X) * (_points[previous].Y - _points[i].Y);
                previous = i;
            }

            return sum >= 0;
        }

        public double GetArea()
        {
            double sum = 0;

            var previous = Count - 1;

            for (int i = 0; i < Count; i++)
            {
                sum += (_points[previous].X + _points[i].X) * (_points[previous].Y - _points[i].Y);
                previous = i;
            }

            // Same sum as IsClockwise; half its magnitude is the enclosed area, so the unit square
            // gives |−2 / 2| = 1.
            return Math.Abs(sum / 2.0);
        }

        /// <summary>
        /// Multiplies the lengths of edges 0–1 and 1–2, which is the area only when the points form
        /// a rectangle in ring order: (0,0), (3,0), (3,2), (0,2) give 3 · 2 = 6.
        /// </summary>
        public double GetRectangleArea()
        {
            return _points[0].DistanceTo(_points[1])
                * _points[1].DistanceTo(_points[2]);
        }

        public IPolygon GetConvexHull()
        {
            ConvexHull convexHull = new ConvexHull(_points);
            return convexHull.Hull;
        }

        public IPolygon GetConvexHull(double delta)
        {
            ConvexHull convexHull = new ConvexHull(Inflated(delta)); //inflated may be convave => cause invalid hull!
            return convexHull.Hull;
        }

        public IOrientedRect GetOrientedMinimumBoundingBox(IPolygon convexHull = null)
        {
            if (convexHull == null)
            {
                // The default hull is built from a copy pushed 0.0001 outward by Inflated, so the
                // box comes out slightly larger than the points themselves. Inflated turns a set
                // with almost no width or height into a four-corner box, so such input still gets
                // a hull.
                convexHull = GetConvexHull(0.0001);
            }

            if (convexHull == null)
            {
                // Points without area (a line, a point) have no hull, inflated or not: the box runs
                // along their two farthest points, as OrientedRect.FromPoints gives it for two.
                var end = _points.OrderByDescending(point => point.DistanceTo(_points[0])).First();
                var otherEnd = _points.OrderByDescending(point => point.DistanceTo(end)).First();
                return new OrientedRect(end, end, otherEnd, otherEnd);
            }

            var minArea = double.MaxValue;
            IOrientedRect minimumBoundingBox = null;
            // The hull does not repeat its first point, so the edge from the last point back to the
            // first is taken as well.
            for (int i = 0; i < convexHull.Count; i++)
            {
                var p1 = convexHull.Points[i];
                var p2 = convexHull.Points[(i + 1) % convexHull.Count];

                var boundingBox = convexHull.CalcMinBoundingRectFromEdge(p1, p2);
                var area = boundingBox.Area;

                // Each hull edge yields the tightest rectangle with one side on that edge; the
                // smallest area wins, and on a tie the earlier edge is kept because the comparison
                // is strict.
                if (area < minArea)
                {
                    minArea = area;
                    minimumBoundingBox = boundingBox;
                }
            }

            return minimumBoundingBox;
        }

        #region Additional utility

        public Point GetCenterPoint()
        {
            // Returns the middle of the axis-aligned bounding box, not the vertex average: (0,0),
            // (4,0), (0,2) give (2, 1), whereas the mean of the points is about (1.33, 0.67).
            double minX = Double.MaxValue;
            double maxX = Double.MinValue;
            double minY = Double.MaxValue;
            double maxY = Double.MinValue;

            foreach (var point in _points)
            {
                double px = point.X;
                double py = point.Y;

                if (minX > px)
                {
                    minX = px;
                }

                if (minY > py)
                {
                    minY = py;
                }


                if (maxX < px)
                {
                    maxX = px;
                }

                if (maxY < py)
                {
                    maxY = py;
                }
            }

            return new Point(minX + (maxX - minX) / 2, minY + (maxY - minY) / 2);
        }

       
        #endregion

        public bool Contains(PolyObject innerPolyObject)
        {
            return Contains(innerPolyObject.Points);
        }

        public bool Contains(IEnumerable<Point> points)
        {
            // True only when every point passes IsInsidePolygon, so only vertices are tested; an
            // empty sequence gives true.
            return points.All(point => point.IsInsidePolygon(this));
        }

        public bool Contains(Rect rect)
        {
            // Tests just the four corners of the rectangle.
            return rect.TopLeft.IsInsidePolygon(this)
                && rect.TopRight.IsInsidePolygon(this)
                && rect.BottomRight.IsInsidePolygon(this)
                && rect.BottomLeft.IsInsidePolygon(this);
        }

        public bool Contains(Point point)
        {
            return point.IsInsidePolygon(this);
        }

        public bool Intersects(IPolygon polygon2)
        {
            // Pairs every edge of this ring with every edge of the other, closing edges included,
            // and returns on the first crossing; the work grows with the product of the two point
            // counts.
            int polySize = Count;
            int polySize2 = polygon2.Count;

            for (int i = 0; i < polySize; i++)
            {
                Point p1 = _points[i];
                Point p2 = i == polySize - 1 ? _points[0] : _points[i + 1];

                for (int j = 0; j < polySize2; j++)
                {
                    Point p3 = polygon2.Points[j];
                    Point p4 = j == polySize2 - 1 ? polygon2.Points[0] : polygon2.Points[j + 1];

                    Line line1 = new Line(p1, p2);
                    Line line2 = new Line(p3, p4);

                    if (line1.IntersectsWith(line2))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns if any of the polygons contains one another or they intersect.
        /// </summary>
        public bool Overlaps(IPolygon polygon2)
        {
            // Containment is checked both ways before the edge test, since a polygon lying wholly
            // inside the other has no crossing edges.
            return Contains(polygon2)
                || polygon2.Contains(this)
                || Intersects(polygon2);
        }

        public bool Overlaps(Rect rect)
        {
            // Wraps the rectangle in a Polygon with corners in Rect order.
            return Overlaps(new Polygon(rect));
        }

        /// <summary>
        /// Uses calipers aproach
        /// </summary>
        public IOrientedRect CalcMinBoundingRectFromEdge(Point p1, Point p2)
        {
            //bounding box for edge p1-p2
            //calculate the most distant point to edge
            double dmax = 0;
            // Builds the rectangle with one side on the infinite line through p1 and p2. The
            // opposite side runs parallel through the point farthest from that line, and the other
            // two run perpendicular through the points reaching farthest along the edge direction
            // on each side of p1. For the unit square and edge (0,0)–(1,0), the farthest point is
            // at distance 1, the extremes along the edge lie at x = 0 and x = 1, and the corners
            // come out (0,0), (0,1), (1,1), (1,0).
            Point dmaxPoint = p1;

            foreach (var point in _points)
            {
                double distanceToEdge = DistanceToLine(p1, p2, point);
                if (distanceToEdge > dmax)
                {
                    dmax = distanceToEdge;
                    dmaxPoint = point;
                }
            }

            Vector edgeDirVector = p2 - p1;
            edgeDirVector.Normalize();

            // c is a second point along the unit edge direction from dmaxPoint, making dLine the
            // parallel to the edge through the farthest point.
            Point c = dmaxPoint + edgeDirVector * 30;

            Vector perpVector = edgeDirVector.GetOrthogonal();
            perpVector.Normalize();

            // d lies on the perpendicular to the edge through p1; a point's side of the line p1–d
            // and its distance to it tell how far it reaches along the edge, before or past p1.
            Point d = p1 + perpVector * 30;

            //points in S which make the biggest angle with edge s1-s2
            double maxMaxAngle = 0;
            Point? maxAngleMaxPoint = null;
            double maxMinAngle = 0;
            Point? maxAngleMinPoint = null;

            double minC = double.MaxValue;
            Point? minCPoint = null;

            foreach (var point in _points)
            {
                double distance = DistanceToLine(p1, d, point);


                // The winding of the triangle p1, d, point tells which side of the perpendicular
                // the point is on; Collinear means it lies on that line.
                PolygonOrientation oo = new Polygon(p1, d, point).Orientation();

                if (oo == PolygonOrientation.Clockwise)
                {
                    // While no point has been seen on the other side, the point nearest the
                    // perpendicular is also tracked, and the <= lets a later tie replace an
                    // earlier one. It is used only when one side stays empty.
                    if (maxAngleMinPoint == null && distance <= minC)
                    {
                        minCPoint = point;
                        minC = distance;
                    }

                    if (distance > maxMaxAngle)
                    {
                        maxMaxAngle = distance;
                        maxAngleMaxPoint = point;
                    }
                }
                else if (oo == PolygonOrientation.Counterclockwise)
                {
                    if (maxAngleMaxPoint == null && distance <= minC)
                    {
                        minCPoint = point;
                        minC = distance;
                    }

                    if (distance > maxMinAngle)
                    {
                        maxMinAngle = distance;
                        maxAngleMinPoint = point;
                    }
                }
                else
                {
                    if (distance <= minC)
                    {
                        minCPoint = point;
                        minC = distance;
                    }
                }
            }

            Point e;
            Point f;
            // With points on both sides, the two extremes bound the box along the edge. With one
            // side empty, e is the point nearest the perpendicular (distance 0 when p1 is one of
            // the points) and f is the farthest on the occupied side. If both sides are empty, f
            // falls back to the default point (0, 0).
            if (maxAngleMinPoint == null || maxAngleMaxPoint == null)
            {
                if (minCPoint == null)
                {
                    throw new Exception("Invalid state. The closest point has not been set!");
                }

                e = minCPoint.Value;
                f = maxAngleMinPoint ?? maxAngleMaxPoint.GetValueOrDefault();
            }
            else
            {
                e = maxAngleMinPoint.Value;
                f = maxAngleMaxPoint.Value;
            }

            // g and l give the perpendicular lines through e and f.
            Point g = e + perpVector * 30;
            Point l = f + perpVector * 30;

            // intersection with near line
            var near = new Line(p1, p2);
            var far = new Line(e, g);
            var dLine = new Line(dmaxPoint, c);
            var nLine = new Line(f, l);

            // The four corners in order around the rectangle: the edge line with the side through
            // e, that side with the far parallel, the far parallel with the side through f, and
            // that side back with the edge line. Any missing intersection throws.
            Point? p1New = near.FindIntersectionPointOfInfiniteLines(far);
            Point? p2New = far.FindIntersectionPointOfInfiniteLines(dLine);
            Point? p3New = dLine.FindIntersectionPointOfInfiniteLines(nLine);
            Point? p4New = nLine.FindIntersectionPointOfInfiniteLines(near);

            if (p1New == null || p2New == null || p3New == null || p4New == null)
            {
                throw new Exception("Unexpected Error");
            }

            return new OrientedRect(p1New.Value, p2New.Value, p3New.Value, p4New.Value);
        }

        /// <summary>
        /// Distance from point to the infinite line through p1 and p2, via slope-intercept form
        /// |m·x − y + b| / √(m² + 1). When the x difference IsZero the line is taken as vertical
        /// and the horizontal gap is returned. Example: the line (0,0)–(2,2) has m = 1 and b = 0,
        /// and point (2, 0) is |2 − 0 + 0| / √2 ≈ 1.414 away.
        /// </summary>
        private static double DistanceToLine(Point p1, Point p2, Point point)
        {
            var denominator = p1.X - p2.X;

            if (denominator.IsZero())
            {
                return Math.Abs(point.X - p1.X);
            }

            double slope = (p1.Y - p2.Y) / denominator;
            double y = p1.Y - slope * p1.X;
            return Math.Abs(slope * point.X - point.Y + y) / Math.Sqrt(slope * slope + 1.0);
        }

        public double DistanceToPolygon(Point point)
        {
            // Measures only to the boundary, so a point inside the polygon gets its distance to
            // the nearest edge, not zero.
            double minDistance = Double.MaxValue;

            // Every edge, the closing one included, is measured as a segment: to the foot of the
            // perpendicular when it lies on the edge, else to the nearer end point.
            foreach (var edge in Edges)
            {
                if (edge.P0 == edge.P1)
                {
                    // A point repeated back to back (a ring closed on its first point) gives an
                    // edge of no length.
                    minDistance = Math.Min(minDistance, point.DistanceTo(edge.P0));
                    continue;
                }

                var foot = edge.GetPerpendicularPoint(point);
                var distance = edge.IsOnSegment(foot)
                    ? point.DistanceTo(foot)
                    : Math.Min(point.DistanceTo(edge.P0), point.DistanceTo(edge.P1));
                minDistance = Math.Min(minDistance, distance);
            }

            return minDistance;
        }

        public PolygonOrientation Orientation()
        {
            // Determining the orientation of the first three vertices of 
            // polygon (counterclockwise, clockwise, or collinear)
            Point p = _points[0], q = _points[1], r = _points[2];

            // Sign of the turn at q for the first three vertices only; later vertices are ignored.
            // For (0,0), (1,0), (1,1) the value is 0 · 0 − 1 · 1 = −1, which maps to
            // Counterclockwise, in line with IsClockwise for the unit square.
            double val = ((q.Y - p.Y) * (r.X - q.X)) - ((q.X - p.X) * (r.Y - q.Y));
   
            if (val.IsZero())
            {
                return PolygonOrientation.Collinear;
            }

            return val > 0 ? PolygonOrientation.Clockwise : PolygonOrientation.Counterclockwise;
        }

        /// <summary>
        /// Pushes each vertex a distance delta farther from the centre of its bounding box, along
        /// the line from that centre, so the shape grows unevenly. For the square (0,0)–(2,2) with
        /// delta 1, corner (0,0) moves to about (−0.707, −0.707), and the edges move out by only
        /// about 0.707.
        /// </summary>
        public IPolygon Inflated(double delta)
        {
            List<Point> result = new List<Point>();

            double minX = Double.MaxValue;
            double maxX = Double.MinValue;

            double minY = Double.MaxValue;
            double maxY = Double.MinValue;

            foreach (var point in _points)
            {
                double px = point.X;
                double py = point.Y;

                if (minX > px)
                {
                    minX = px;
                }

                if (minY > py)
                {
                    minY = py;
                }


                if (maxX < px)
                {
                    maxX = px;
                }

                if (maxY < py)
                {
                    maxY = py;
                }
            }

            // A point set whose width or height is under 0.000002 instead returns its bounding box
            // grown by delta on every side, four corners in all.
            if (maxX - minX < 0.000002 || maxY - minY < 0.000002)
            {
                result.Add(new Point(minX - delta, minY - delta));
                result.Add(new Point(maxX + delta, minY - delta));
                result.Add(new Point(maxX + delta, maxY + delta));
                result.Add(new Point(minX - delta, maxY + delta));

                return new Polygon(result);
            }


            Point center = new Point((minX + maxX) / 2, (minY + maxY) / 2);

            foreach (var point in _points)
            {
                Vector v = new Vector(point.X - center.X, point.Y - center.Y);

                // A vertex at the centre has no direction to move in and is kept as is.
                if (v.Length >= 0.000001)
                {
                    v.Normalize();

                    Point inflatedPoint = point + v * delta;


                    result.Add(inflatedPoint);
                }
                else
                {
                    result.Add(point);
                }
            }

            return new Polygon(result);
        }

        protected override void SizeCheck(int currentSize, int delta)
        {
            // currentSize + delta is the count a change would leave; anything under three throws.
            if (currentSize + delta < 3)
            {
                throw new InvalidOperationException("Polygons must have at least three points!");
            }
        }

        public override string ToString()
        {
            // Triangles and rectangles are named first. Any other ring that is not regular, or
            // that has more than 108 points, falls back to its count, such as "9-gon".
            int count = Count;

            if (count == 3)
            {
                return "Triangle";
            }

            if (IsRectangle())
            {
                return "Rectangle";
            }

            if (!IsRegular() || count > 108)
            {
                return $"{count}-gon";
            }

            if (count < 20)
            {
                switch (count)
                {
                    case 3:
                        return "Triangle";
                    case 4:
                        return "Quadrilateral";
                    case 5:
                        return "Pentagon";
                    case 6:
                        return "Hexagon";
                    case 7:
                        return "Septagon";
                    case 8:
                        return "Octagon";
                    case 9:
                        return "Nonagon";
                    case 10:
                        return "Decagon";
                    case 11:
                        return "Hendecagon";
                    case 12:
                        return "Dodecagon";
                    case 13:
                        return "Triskaidecagon";
                    case 14:
                        return "Tetrakaidecagon";
                    case 15:
                        return "Pentadecagon";
                    case 16:
                        return "Hexakaidecagon";
                    case 17:
                        return "Heptadecagon";
                    case 18:
                        return "Octakaidecagon";
                    case 19:
                        return "Enneadecagon";
                }
            }

            if (count < 109)
            {
                // Names from 20 to 108 join a tens prefix and a units suffix: 34 gives tens 3 and
                // remainder 4, so "Triaconta" + "tetragon" = "Triacontatetragon", and 100 gives
                // "Hecta" + "gon".
                int remainder = count % 10;
                int tens = (count - remainder) / 10;

                string output = "";

                switch (tens)
                {
                    case 2:
                        output += "Icosi";
                        break;
                    case 3:
                        output += "Triaconta";
                        break;
                    case 4:
                        output += "Tetraconta";
                        break;
                    case 5:
                        output += "Pentaconta";
                        break;
                    case 6:
                        output += "Hexaconta";
                        break;
                    case 7:
                        output += "Heptaconta";
                        break;
                    case 8:
                        output += "Octaconta";
                        break;
                    case 9:
                        output += "Enneaconta";
                        break;
                    case 10:
                        output += "Hecta";
                        break;
                }

                switch (remainder)
                {
                    case 0:
                        output += "gon";
                        break;
                    case 1:
                        output += "henagon";
                        break;
                    case 2:
                        output += "digon";
                        break;
                    case 3:
                        output += "trigon";
                        break;
                    case 4:
                        output += "tetragon";
                        break;
                    case 5:
                        output += "pentagon";
                        break;
                    case 6:
                        output += "hexagon";
                        break;
                    case 7:
                        output += "heptagon";
                        break;
                    case 8:
                        output += "octagon";
                        break;
                    case 9:
                        output += "enneagon";
                        break;
                }

                return output;
            }

            return string.Empty;
        }

        /// <summary>
        /// Calls to this method are dropped from builds without the DEBUG symbol. Distinct compares
        /// coordinates exactly, so nearly equal points count as different.
        /// </summary>
        [Conditional("DEBUG")]
        private void DebugVerifyThreePointsAreDifferent()
        {
            if (_points.Distinct().Count() < 3)
            {
                throw new InvalidOperationException("The checked polygon or polyline requires at least three distinct points");
            }
        }
    }
}
