using System;
using System.Linq;
using System.Windows;

namespace MileDex.DalbelixMath
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming", Justification="Matching standard math convention of P0/P1 for two points.")]
    public struct Line
    {
        private const byte cLeft = 1;
        private const byte cRight = 2;
        private const byte cBottom = 4;
        private const byte cTop = 8;

        public Point P0;
        public Point P1;

        /// <summary>
        /// Not normalised; the vector's length equals Length, and it is the zero vector when P0 and
        /// P1 coincide.
        /// </summary>
        public Vector Direction
        {
            get { return P1 - P0; }
        }

        public Point Center
        {
            get { return new Point((P0.X + P1.X) / 2.0, (P0.Y + P1.Y) / 2.0); }
        }

        public double Length
        {
            get { return P0.DistanceTo(P1); }
        }

        public Line(Point p0, Point p1)
        {
            P0 = p0;
            P1 = p1;
        }

        /// <summary>
        /// P1 is P0 plus the direction, so for p0 = (5,5) and direction (1,0) the line runs from
        /// (5,5) to (6,5).
        /// </summary>
        public Line(Point p0, Vector direction)
        {
            if (direction.Length.IsZero())
            {
                throw new ArgumentException("A line cannot be defined with a zero-length vector");
            }

            P0 = p0;
            P1 = p0 + direction;
        }

        /// <summary>
        /// The line always starts at the origin and ends at the vector's tip.
        /// </summary>
        public Line(Vector vector)
        {
            if (vector.X.IsZero() && vector.Y.IsZero())
            {
                throw new ArgumentException("A line cannot be defined with a vector at 0/0");
            }

            P0 = new Point(0, 0);
            P1 = new Point(vector.X, vector.Y);
        }

        /// This method is not very efficient and will be slow
        /// when it is asked to check a lot of points!
        /// It should be enough for a few points, though.
        public static bool ArePointsOnSameLine(System.Collections.Generic.IReadOnlyCollection<Point> points,
            double tolerance = 0.001)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }
            // Any two points are collinear by definition, so fewer than three is treated as a
            // caller error rather than answered with true.
            if (points.Count < 3)
            {
                throw new ArgumentException("Points on line check requires three or more points");
            }

            System.Collections.Generic.List<Point> list = points.ToList();
            int count = list.Count;

            // We determine the two points with the biggest distance between them,
            // thus being the furthest apart of all the points given.
            Point p0 = default(Point);
            // If every point is the same, no distance beats 0, both ends stay at default(Point),
            // and the check then runs against a degenerate segment at the origin.
            Point p1 = default(Point);
            double greatestDistance = 0;

            // The furthest-apart pair must be the outer ends of any collinear set, so every other
            // collinear point falls within that segment and the cheaper segment test is enough.
            for (int i = 0; i < count - 1; i++)
            {
                for (int j = i + 1; j < count; j++)
                {
                    double d = list[i].DistanceTo(list[j]);
                    if (d > greatestDistance)
                    {
                        p0 = list[i];
                        p1 = list[j];
                        greatestDistance = d;
                    }
                }
            }

            // We now have the points of the line! Let's find all other points on this line

            Line line = new Line(p0, p1);

            // And now iterate over the points and check if they're on the line, too
            return list.Where(point => point != p0 && point != p1).All(point => line.IsOnSegment(point, tolerance));
        }

        /// <summary>
        /// Line is a struct, so this changes only the instance it is called on; a copy held
        /// elsewhere, such as one read back out of a collection, is left alone.
        /// </summary>
        public void Transform(System.Windows.Media.GeneralTransform transform)
        {
            P0 = transform.Transform(P0);
            P1 = transform.Transform(P1);
        }

        public void Transform(System.Windows.Media.Matrix transform)
        {
            P0 = transform.Transform(P0);
            P1 = transform.Transform(P1);
        }

        public void Transform(Func<Point, Point> transformAction)
        {
            P0 = transformAction(P0);
            P1 = transformAction(P1);
        }

        /// <summary>
        /// Collinear lines also count as parallel, because the intersection solver finds a zero
        /// determinant for them as well.
        /// </summary>
        public bool IsParallelTo(Line line2)
        {
            Point? intersection = FindIntersectionPointOfInfiniteLines(line2);
            return intersection == null;
        }

        /// <summary>
        /// Segment test by orientation: the segments cross when each one's end points lie on
        /// opposite sides of the other. Touching and collinear overlaps are handled by the special
        /// cases below.
        /// </summary>
        public bool IntersectsWith(Line line2)
        {
            Point p1 = P0;
            Point p2 = P1;
            Point p3 = line2.P0;
            Point p4 = line2.P1;

            // Find the four orientations needed for general and 
            // special cases 
            Polygon p1P2P3 = new Polygon(p1, p2, p3);
            VevaInterfaces.VevaTypes.PolygonOrientation o1 = p1P2P3.Orientation();

            // ReSharper disable once SuggestVarOrType_SimpleTypes
            Polygon p1P2P4 = new Polygon(p1, p2, p4);
            VevaInterfaces.VevaTypes.PolygonOrientation o2 = p1P2P4.Orientation();

            Polygon p3P4P1 = new Polygon(p3, p4, p1);
            VevaInterfaces.VevaTypes.PolygonOrientation o3 = p3P4P1.Orientation();

            Polygon p3P4P2 = new Polygon(p3, p4, p2);
            VevaInterfaces.VevaTypes.PolygonOrientation o4 = p3P4P2.Orientation();

            // General case
            if (o1 != o2 && o3 != o4)
            {
                return true;
            }

            // Collinear orientations alone cannot tell whether the segments touch; the point must
            // also lie within the segment's extent, which IsOnSegment checks by distances.
            Line line1 = new Line(p1, p2);
            Line segment2 = new Line(p3, p4);
            // Special Cases 
            // p1, p2 and p3 are colinear and p3 lies on segment p1p2 
            if (o1 == VevaInterfaces.VevaTypes.PolygonOrientation.Collinear && line1.IsOnSegment(p3))
            {
                return true;
            }

            // p1, p2 and p4 are colinear and p4 lies on segment p1p2 
            if (o2 == VevaInterfaces.VevaTypes.PolygonOrientation.Collinear && line1.IsOnSegment(p4))
            {
                return true;
            }

            // p3, p4 and p1 are colinear and p1 lies on segment p3p4 
            if (o3 == VevaInterfaces.VevaTypes.PolygonOrientation.Collinear && segment2.IsOnSegment(p1))
            {
                return true;
            }

            // p3, p4 and p2 are colinear and p2 lies on segment p3p4 
            if (o4 == VevaInterfaces.VevaTypes.PolygonOrientation.Collinear && segment2.IsOnSegment(p2))
            {
                return true;
            }

            // Doesn't fall in any of the above cases 
            return false;
        }

        /// <summary>
        /// Given three colinear points p, q, r, the function checks if 
        /// Point q lies on line segment 'pr'
        /// </summary>
        /// <param name="q"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public bool IsOnSegment(Point q, double tolerance = 0.001)
        {
            Point p = P0;
            Point r = P1;

            double d1 = p.DistanceTo(q);
            double d2 = r.DistanceTo(q);
            double d3 = p.DistanceTo(r);

            return Math.Abs(d1 + d2 - d3) < tolerance;
        }

        /// <summary>
        /// This method computes the distance between the given point
        /// and the line.
        /// </summary>
        /// <param name="point">The point</param>
        /// <returns>The distance of the point from the line.</returns>
        public double DistanceToLine(Point point)
        {
            double dx = P0.X - P1.X;

            // We have to check for the vertical case, because the general approach doesn't work
            if (dx.IsZero())
            {
                return Math.Abs(point.X - P0.X);
            }

            // Using slope-intercept form y = m·x + c, the distance comes out as |m·x − y + c| /
            // sqrt(m² + 1). Example: for y = x (m=1, c=0), the point (0,2) gives |0 − 2| /
            // sqrt(2), about 1.414.
            double m = (P0.Y - P1.Y) / dx;      // line slope
            double c = P0.Y - m * P0.X;   // Y-intercept of the line

            double separationDistance = (Math.Abs(m * point.X - point.Y + c) / Math.Sqrt(m * m + 1));

            return separationDistance;
        }

        /// <summary>
        /// This methods finds the closest point on the given line
        /// perpendicular to the given point.
        /// </summary>
        /// <param name="pt">The point</param>
        /// <returns>The closest point on the given line</returns>
        public Point GetPerpendicularPoint(Point pt)
        {
            // With equal end points the squared length would be 0, so the division would give NaN
            // or infinity.
            if (P0 == P1)
            {
                throw new ArgumentException("The line's start and end points need to be different!");
            }

            double lengthSquared = (P1.Y - P0.Y).Squared() + (P1.X - P0.X).Squared();
            double u = ((P1.Y - P0.Y) * (pt.X - P0.X) - (P1.X - P0.X) * (pt.Y - P0.Y)) / lengthSquared;

            return new Point(pt.X - u * (P1.Y - P0.Y), pt.Y + u * (P1.X - P0.X));
        }

        /// Finds the interesection point of the two lines described by P0 -> P1
        /// and otherLine.P0 -> otherLine.P1. If the lines don't cross each other,
        /// null will be returned.
        public System.Windows.Point? FindIntersectionPoint(Line line2)
        {
            // The infinite-line solver comes first, and its result is then kept only when it lies
            // within both segments. Parallel and collinear segments therefore always give null
            // here, even if they overlap.
            System.Windows.Point? intersection = FindIntersectionPointOfInfiniteLines(line2);
            // The point computed in floating point is tested with the default tolerance of 0.001,
            // so a crossing right at an end point still counts.
            if (intersection != null && IsOnSegment(intersection.Value) && line2.IsOnSegment(intersection.Value))
            {
                return intersection;
            }

            return null;
        }

        /// <summary>
        /// Finds the intersection point between this line and the given rect.
        /// If there are multiple intersections (e.g. because the line goes through
        /// an edge of the rect), the first intersection will be returned.
        /// </summary>
        /// <param name="rect">The rectangle to check</param>
        /// <returns>Found intersection point or null</returns>
        public Point? FindIntersectionPoint(Rect rect)
        {
            foreach (Line edge in rect.GetEdges())
            {
                // ReSharper disable once RedundantNameQualifier
                Point? intersection = FindIntersectionPoint(edge);
                if (intersection != null)
                {
                    return intersection;
                }
            }

            return null;
        }

        // ReSharper disable once UnusedMember.Global
        public void FindIntersectionPoint(Rect rect, out Point? intersection, out Line? rectEdge)
        {
            foreach (Line edge in rect.GetEdges())
            {
                intersection = FindIntersectionPoint(edge);
                if (intersection != null)
                {
                    rectEdge = edge;
                    return;
                }
            }

            intersection = null;
            rectEdge = null;
        }

        /// Finds the intersections between the two lines described by P0 -> P1 and otherLine.P0 -> otherLine.P1.
        /// Unlike the call to FindIntersection, this method will return an intersection point even if
        /// the points aren't on the the line segments but outside of them.
        public Point? FindIntersectionPointOfInfiniteLines(Line otherLine)
        {
            Point a1 = this.P0;
            Point a2 = this.P1;
            Point b1 = otherLine.P0;
            Point b2 = otherLine.P1;

            double a = a2.Y - a1.Y;
            double b = a1.X - a2.X;
            double e = a * a1.X + b * a1.Y;

            double c = b2.Y - b1.Y;
            double d = b1.X - b2.X;
            double f = c * b1.X + d * b1.Y;

            double det = a * d - c * b;
            // A zero determinant means parallel or collinear, where there is no single
            // intersection.
            if (det.IsZero())
            {
                return null;
            }

            double x = (d * e - b * f) / det;
            double y = (a * f - c * e) / det;
            return new Point(x, y);
        }

        /// <summary>
        /// The signed angle in degrees from this direction to the other, as given by
        /// Vector.AngleBetween, unlike CalculateAngle which is unsigned.
        /// </summary>
        public double CalculateAngleFull(Line otherLine)
        {
            var v1 = new Vector(P1.X - P0.X, P1.Y - P0.Y);
            var v2 = new Vector(otherLine.P1.X - otherLine.P0.X, otherLine.P1.Y - otherLine.P0.Y);
            return Vector.AngleBetween(v1, v2);
        }

        public double CalculateAngle(Line otherLine)
        {
            CalculateAngle(P0.X, P0.Y, P1.X, P1.Y,
                otherLine.P0.X, otherLine.P0.Y, otherLine.P1.X, otherLine.P1.Y, out double angle);
            return angle;
        }

        /// <summary>
        /// Unsigned angle between the two direction vectors, from 0 to 180 degrees, so it depends
        /// on which way each line runs: reversing one line turns 30 into 150. Zero-length vectors
        /// divide by zero and give NaN.
        /// </summary>
        public static void CalculateAngle(
            double p0X, double p0Y, double p1X, double p1Y,
            double q0X, double q0Y, double q1X, double q1Y, out double angle)
        {
            var lineVector1 = new Vector(p1X - p0X, p1Y - p0Y);
            var lineVector2 = new Vector(q1X - q0X, q1Y - q0Y);

            double dotProd = lineVector1.X * lineVector2.X + lineVector1.Y * lineVector2.Y;
            // Work out the magnitude (length) of the vectors based on:
            // a^2 + b^2 = c^2
            // so
            // c = Math.Sqrt(a^2 + b^2)
            double len1 = Math.Sqrt(lineVector1.X * lineVector1.X + lineVector1.Y * lineVector1.Y);
            double len2 = Math.Sqrt(lineVector2.X * lineVector2.X + lineVector2.Y * lineVector2.Y);

            // Rounding can push the cosine just past ±1, where Acos returns NaN. Shrinking it by a
            // relative factor of 1e-11 keeps it inside the domain. As a cost, exactly parallel
            // lines give a tiny non-zero angle rather than 0.
            double divisor = dotProd / (len1 * len2);
            // Adding a little bit to the divisor solves the issue of angles being NaN based on slopes
            // e.g. a line with gradient 0 and a line with gradient 1
            divisor = divisor - (divisor / 100000000000d);

            angle = Math.Acos(divisor) * MathUtils.RadToDeg;
        }

        /// <summary>
        /// Calculates the angle between three points. The point p0 is the point
        /// between the other two.
        /// </summary>
        public static double CalculateAngle(
            double p0X, double p0Y, double p1X, double p1Y, double p2X, double p2Y)
        {
            var v1X = p1X - p0X;
            var v1Y = p1Y - p0Y;

            var v2X = p2X - p0X;
            var v2Y = p2Y - p0Y;

            var lineVector1 = new Vector(v1X, v1Y);
            var lineVector2 = new Vector(v2X, v2Y);

            double dotProd = lineVector1.X * lineVector2.X + lineVector1.Y * lineVector2.Y;
            // Work out the magnitude (length) of the vectors based on:
            // a^2 + b^2 = c^2
            // so
            // c = Math.Sqrt(a^2 + b^2)
            double len1 = Math.Sqrt(lineVector1.X * lineVector1.X + lineVector1.Y * lineVector1.Y);
            double len2 = Math.Sqrt(lineVector2.X * lineVector2.X + lineVector2.Y * lineVector2.Y);

            double divisor = dotProd / (len1 * len2);
            // Adding a little bit to the divisor solves the issue of angles being NaN based on slopes
            // e.g. a line with gradient 0 and a line with gradient 1
            divisor = divisor - (divisor / 100000000000d);

            return Math.Acos(divisor) * MathUtils.RadToDeg;
        }

        /// <summary>
        /// Clips the line in the given rectangle
        /// </summary>
        /// <param name="rect">The rect</param>
        /// <returns>True if clipping is ok and false otherwise</returns>
        public bool ClipLineAtRectangle(Rect rect)
        {
            // pMin must be the smaller corner on both axes; with WPF's Rect, TopLeft holds the
            // minimum X and Y.
            return ClipLineAtRectangle(ref P0, ref P1, rect.TopLeft, rect.BottomRight);
        }

        /// <summary>
        /// p0 and p1 are rewritten in place. Outcode labels follow a y-up convention, so "bottom"
        /// means Y below pMin.Y and "top" means Y above pMax.Y.
        /// </summary>
        public bool ClipLineAtRectangle(ref Point p0, ref Point p1, Point pMin, Point pMax)
        {
            // Cohen-Sutherland clipping algorithm clips a line from
            // P0 = (x0, y0) to P1 = (x1, y1) against a rectangle with
            // diagonal from (xmin, ymin) to (xmax, ymax).

            // make sure p0 is the left point
            if (p0.X > p1.X)
            {
                double temp;

                temp = p0.X;
                p0.X = p1.X;
                p1.X = temp;

                temp = p0.Y;
                p0.Y = p1.Y;
                p1.Y = temp;
            }

            byte code0 = 0,  // initialized as being inside of clipping window
              code1 = 0;

            if (p0.X < pMin.X)  // to the left of clipping window
            {
                code0 += cLeft;
            }

            if (p0.X > pMax.X)  // to the right of clipping window
            {
                code0 += cRight;
            }

            if (p0.Y < pMin.Y)  // below the clipping window
            {
                code0 += cBottom;
            }

            if (p0.Y > pMax.Y)  // above the clipping window
            {
                code0 += cTop;
            }


            if (p1.X < pMin.X)  // to the left of clipping window
            {
                code1 += cLeft;
            }

            if (p1.X > pMax.X)  // to the right of clipping window
            {
                code1 += cRight;
            }

            if (p1.Y < pMin.Y)  // below the clipping window
            {
                code1 += cBottom;
            }

            if (p1.Y > pMax.Y)  // above the clipping window
            {
                code1 += cTop;
            }

            // A shared outcode bit means both ends lie past the same edge, so no part of the
            // segment can be inside.
            if ((code0 & code1) != 0)    // logical and is not 0. Trivially reject and get out of loop
            {
                return false;
            }

            // failed both tests, so calculate the line segment to clip
            // from an outside point to an intersection with clip edge
            double dx;
            double dy;

            // At least one endpoint is outside the clip rectangle; pick it.
            switch (code0)
            {
                case 0:      // p0 inside clip rectangle (translate p1)
                    if (code1 == 0)
                    {
                        return true;     // both ends inside, trivially accept
                    }

                    dx = p1.X - p0.X;
                    dy = p1.Y - p0.Y;

                    // Is there a faster way of doing divisions?
                    if (dy >= 0)
                    {
                        // p0 inside, p1 outside, dGivenates same signs
                        var dTop = pMax.X - p0.X;
                        var dRight = pMax.Y - p0.Y;

                        // Is there a faster way of doing divisions?
                        if (dy * dTop < dx * dRight)  // same as dGivenate < dxt
                        {
                            // Clip right line, Is there a faster way of doing divisions?
                            ClipEndRight(p0, ref p1, dx, dy, dTop);
                        }
                        else         // is there a faster way of doing divisions?
                        {
                            // Clip top line, is there a faster way of doing divisions?
                            ClipEndTop(p0, ref p1, dx, dy, dRight);
                        }
                    }
                    else     // p0 inside, p1 outside, dGivenates have different signs
                    {
                        var dRight = pMax.X - p0.X;
                        var dBottom = pMin.Y - p0.Y;

                        // Is there a faster way of doing divisions?
                        if (dy * dRight < dx * dBottom)
                        {
                            // Clip bottom line, is there a faster way of doing divisions?
                            ClipEndBottom(p0, ref p1, dx, dy, dBottom);
                        }
                        else         // is there a faster way of doing divisions?
                        {
                            // Clip right line, is there a faster way of doing divisions?
                            ClipEndRight(p0, ref p1, dx, dy, dRight);
                        }
                    }


                    return true;

                case 1:      // p0 left; clip against left first
                    dx = p1.X - p0.X;
                    dy = p1.Y - p0.Y;
                    var pLeftEdgeDistance = pMin.X - p0.X;
                    var dTopRight = pMax.Y - p0.Y;

                    if (code1 == 0)   // p1 inside. Clip and quit
                    {
                        // Clip left line, is there a faster way of doing divisions?
                        ClipStartLeft(ref p0, dx, dy, pLeftEdgeDistance);
                        return true;
                    }

                    double dRightClip;
                    double dBottomClip;

                    if (dy >= 0)    // p0 left and p1 above
                    {
                        if (dy * pLeftEdgeDistance > dx * dTopRight) // is there a faster way of doing this?
                        {
                            return false;
                        }

                        dRightClip = pMax.X - p0.X;
                        dTopRight = pMax.Y - p0.Y;

                        if (dy * dRightClip < dx * dTopRight) // same as dGivenate < dxt
                        {
                            // Clip right line
                            ClipEndRight(p0, ref p1, dx, dy, dRightClip);
                        }
                        else   // p2 is inside the bounds of rectangle
                        {
                            // Clip top line
                            ClipEndTop(p0, ref p1, dx, dy, dTopRight);     // p1 is the clipped point
                        }

                        // After the far end is clipped, the direction is measured again from the
                        // new p1, so the near-end clip uses the slope of the shortened segment.
                        dx = p1.X - p0.X;
                        dy = p1.Y - p0.Y;

                        pLeftEdgeDistance = pMin.X - p0.X;
                        ClipStartLeft(ref p0, dx, dy, pLeftEdgeDistance);
                    }
                    else   // p0 left and p1 below
                    {
                        pLeftEdgeDistance = pMin.X - p0.X;
                        dBottomClip = pMin.Y - p0.Y;

                        if (dy * pLeftEdgeDistance < dx * dBottomClip)
                        {
                            return false;
                        }

                        dRightClip = pMax.X - p0.X;
                        dBottomClip = pMin.Y - p0.Y;

                        if (dy * dRightClip < dx * dBottomClip)
                        {
                            // Clip bottom line
                            ClipEndBottom(p0, ref p1, dx, dy, dBottomClip);
                        }
                        else   // p2 is inside the bounds of rectangle
                        {
                            // Clip right line
                            ClipEndRight(p0, ref p1, dx, dy, dRightClip);
                        }

                        dx = p1.X - p0.X;
                        dy = p1.Y - p0.Y;

                        pLeftEdgeDistance = pMin.X - p0.X;

                        // Clip left line
                        ClipStartLeft(ref p0, dx, dy, pLeftEdgeDistance);
                    }

                    return true;

                case 4:      // p0 above; clip against top
                    dx = p1.X - p0.X;
                    dy = p1.Y - p0.Y;
                    dRightClip = pMax.X - p0.X;
                    dBottomClip = pMin.Y - p0.Y;

                    if (code1 == 0)
                    {
                        // p1 inside and we have to clip the P0 against the top
                        // Clip top line
                        ClipStartBottom(ref p0, dx, dy, dBottomClip);
                        return true;
                    }

                    if (dy > 0)
                    {
                        if (dy * dRightClip < dx * dBottomClip) // is there a faster way of doing this?
                        {
                            return false;
                        }

                        var dyt = pMax.Y - p0.Y;

                        if (dy * dRightClip < dx * dyt) // , is there a faster way of doing divisions?
                        {
                            // Clip right line. Is there a faster way of doing divisions?
                            ClipEndRight(p0, ref p1, dx, dy, dRightClip);
                        }
                        else   // p2 is inside the bounds of rectangle
                        {
                            dyt = pMax.Y - p0.Y;

                            // Clip top line
                            ClipEndTop(p0, ref p1, dx, dy, dyt);     // p1 is the clipped point
                        }

                        dx = p1.X - p0.X;
                        dy = p1.Y - p0.Y;
                        dBottomClip = pMin.Y - p0.Y;

                        // Clip top line
                        ClipStartBottom(ref p0, dx, dy, dBottomClip);
                        return true;
                    }

                    return false;

                case 5:      // p0 top left; clip against top and right
                    dx = p1.X - p0.X;
                    dy = p1.Y - p0.Y;

                    if (dy <= 0)
                    {
                        return false;
                    }

                    var pLeftDistance = pMin.X - p0.X;
                    var pTopDistance = pMax.Y - p0.Y;

                    if (dy * pLeftDistance > dx * pTopDistance)
                    {
                        return false;
                    }

                    var pRightDistance = pMax.X - p0.X;
                    var pBottomDistance = pMin.Y - p0.Y;

                    if (dy * pRightDistance < dx * pBottomDistance) // is there a faster way of doing this?
                    {
                        return false;  // reject off screen
                    }

                    if (pBottomDistance * pRightDistance < pLeftDistance * pTopDistance) // is there a faster way of doing divisions?
                    {
                        if (dy * pLeftDistance < dx * pBottomDistance)   // top and left edges; clip top first
                        {
                            ClipStartBottom(ref p0, dx, dy, pBottomDistance);

                            // p0 is p1 by now
                            if (p1.X > pMax.X)   // need to check if clipped horizontally
                            {
                                dx = p1.X - p0.X;
                                dy = p1.Y - p0.Y;

                                pRightDistance = pMax.X - p0.X;

                                ClipEndRight(p0, ref p1, dx, dy, pRightDistance);
                            }

                            return true;
                        }

                        // Clip left line
                        ClipStartLeft(ref p0, dx, dy, pLeftDistance);

                        if (code1 == 0)
                        {
                            // p1 is inside all edges
                            return true;
                        }

                        if (dy * pRightDistance < dx * pTopDistance && code1 != 0)
                        {
                            // p1 is above pRightDistance
                            dx = p1.X - p0.X;
                            dy = p1.Y - p0.Y;

                            pRightDistance = pMax.X - p0.X;

                            ClipEndRight(p0, ref p1, dx, dy, pRightDistance);
                            return true;
                        }

                        dx = p1.X - p0.X;
                        dy = p1.Y - p0.Y;
                        pTopDistance = pMax.Y - p0.Y;

                        // Clip top line.
                        ClipEndTop(p0, ref p1, dx, dy, pTopDistance);
                        return true;
                    }

                    if (dy * pRightDistance < dx * pTopDistance)  // top and right edges; clip right first
                    {
                        ClipStartBottom(ref p0, dx, dy, pBottomDistance);

                        if (p1.X > pMax.X)  // need to check if clipped horizontally
                        {
                            dx = p1.X - p0.X;
                            dy = p1.Y - p0.Y;
                            pRightDistance = pMax.X - p0.X;

                            ClipEndRight(p0, ref p1, dx, dy, pRightDistance);
                        }

                        return true;
                    }

                    if (dy * pLeftDistance < dx * pBottomDistance)   // second steep clip
                    {
                        // Clip top line
                        ClipStartBottom(ref p0, dx, dy, pBottomDistance);

                        if (code1 != 0)   // clip left
                        {
                            dx = p1.X - p0.X;
                            dy = p1.Y - p0.Y;
                            pTopDistance = pMax.Y - p0.Y;

                            ClipEndTop(p0, ref p1, dx, dy, pTopDistance);
                        }

                        return true;
                    }

                    // Clip left line
                    ClipStartLeft(ref p0, dx, dy, pLeftDistance);

                    if (code1 == 0)   // no more clipping, p1 is inside
                    {
                        return true;
                    }

                    dx = p1.X - p0.X;
                    dy = p1.Y - p0.Y;
                    pTopDistance = pMax.Y - p0.Y;

                    // Clip top line
                    ClipEndTop(p0, ref p1, dx, dy, pTopDistance);
                    return true;

                case 8:      // p0 right; clip right first
                    dx = p1.X - p0.X;
                    dy = p1.Y - p0.Y;
                    pRightDistance = pMax.X - p0.X;
                    pBottomDistance = pMax.Y - p0.Y;

                    if (code1 == 0)
                    {
                        // P1 inside. Check against P0 in the right, inside
                        ClipStartTop(ref p0, dx, dy, pBottomDistance);
                        return true;
                    }

                    if (dy < 0)
                    {
                        if (dy * pRightDistance > dx * pBottomDistance)
                        {
                            return false;
                        }

                        pTopDistance = pMin.Y - p0.Y;

                        if (dy * pRightDistance > dx * pTopDistance)
                        {
                            // Clip right line
                            ClipEndRight(p0, ref p1, dx, dy, pRightDistance);
                        }
                        else
                        {
                            // Clip top line
                            ClipEndBottom(p0, ref p1, dx, dy, pTopDistance);
                        }

                        dx = p1.X - p0.X;
                        dy = p1.Y - p0.Y;

                        pBottomDistance = pMax.Y - p0.Y;

                        ClipStartTop(ref p0, dx, dy, pBottomDistance);
                        return true;
                    }

                    return false;

                case 9:      // p0 top right, clip right first
                    dx = p1.X - p0.X;
                    dy = p1.Y - p0.Y;

                    if (dy < 0)  // precomputing these values here. Is it needed though?
                    {
                        var pTopRightDistanceX = pMax.X - p0.X;
                        var pTopRightDistanceY = pMax.Y - p0.Y;

                        if (dy * pTopRightDistanceX > dx * pTopRightDistanceY)
                        {
                            return false;
                        }

                        var pBotLeftDistanceX = pMin.X - p0.X;
                        var pBotLeftDistanceY = pMin.Y - p0.Y;

                        if (dy * pBotLeftDistanceX < dx * pBotLeftDistanceY)
                        {
                            return false;
                        }

                        if (pTopRightDistanceY * pTopRightDistanceX > pBotLeftDistanceX * pBotLeftDistanceY)  // top and right edges
                        {
                            if (dy * pBotLeftDistanceX > dx * pTopRightDistanceY)
                            {
                                ClipStartTop(ref p0, dx, dy, pTopRightDistanceY);

                                // p0 now IS p1
                                if (p1.X > pMax.X) // need to check if it's still clipped horizontally
                                {
                                    dx = p1.X - p0.X;
                                    dy = p1.Y - p0.Y;

                                    pTopRightDistanceX = pMax.X - p0.X;

                                    ClipEndRight(p0, ref p1, dx, dy, pTopRightDistanceX);
                                }

                                return true;
                            }

                            ClipStartLeft(ref p0, dx, dy, pBotLeftDistanceX);

                            if (code1 == 0)
                            {
                                return true;
                            }

                            if (dy * pTopRightDistanceX > dx * pBotLeftDistanceY)
                            {
                                dx = p1.X - p0.X;
                                dy = p1.Y - p0.Y;

                                pTopRightDistanceX = pMax.X - p0.X;

                                ClipEndRight(p0, ref p1, dx, dy, pTopRightDistanceX);
                                return true;
                            }

                            dx = p1.X - p0.X;
                            dy = p1.Y - p0.Y;

                            pBotLeftDistanceY = pMin.Y - p0.Y;

                            // Clip the left line again
                            ClipEndBottom(p0, ref p1, dx, dy, pBotLeftDistanceY);

                            return true;
                        }

                        if (dy * pTopRightDistanceX > dx * pBotLeftDistanceY)  // top and right
                        {
                            ClipStartTop(ref p0, dx, dy, pTopRightDistanceY);

                            if (p1.X > pMax.X)   // need to check if clipped horizontally
                            {
                                dx = p1.X - p0.X;
                                dy = p1.Y - p0.Y;

                                pTopRightDistanceX = pMax.X - p0.X;

                                ClipEndRight(p0, ref p1, dx, dy, pTopRightDistanceX);
                            }

                            return true;
                        }

                        if (dy * pBotLeftDistanceX > dx * pTopRightDistanceY)   // second steep clip
                        {
                            // Top clip
                            ClipStartTop(ref p0, dx, dy, pTopRightDistanceY);

                            if (code1 != 0)
                            {
                                dx = p1.X - p0.X;
                                dy = p1.Y - p0.Y;

                                pBotLeftDistanceY = pMin.Y - p0.Y;

                                // Left clip
                                ClipEndBottom(p0, ref p1, dx, dy, pBotLeftDistanceY);
                            }

                            return true;
                        }

                        ClipStartLeft(ref p0, dx, dy, pBotLeftDistanceX);

                        if (code1 != 0)
                        {
                            dx = p1.X - p0.X;
                            dy = p1.Y - p0.Y;

                            pBotLeftDistanceY = pMin.Y - p0.Y;

                            // Left clip again
                            ClipEndBottom(p0, ref p1, dx, dy, pBotLeftDistanceY);
                        }

                        return true;
                    }

                    return false;

                default:     // won't happen
                    return false;
            }
        }

        public override string ToString()
        {
            // ReSharper disable once UseStringInterpolation
            return string.Format("Start: {0} End: {1}", P0, P1);
        }

        /// <summary>
        /// The clip helpers move one end along the segment's slope by the given distance on one
        /// axis. The ClipStart forms move a; the ClipEnd forms set b from a. A zero dx (or zero dy
        /// for the vertical-distance forms) produces infinity or NaN.
        /// </summary>
        internal static void ClipStartLeft(ref Point a, double dx, double dy, double dxl)
        {
            a.X += dxl;
            a.Y += dxl * dy / dx;
        }

        internal static void ClipStartTop(ref Point a, double dx, double dy, double dyt)
        {
            a.X += dyt * (dx / dy);
            a.Y += dyt;
        }

        internal static void ClipStartBottom(ref Point a, double dx, double dy, double dyb)
        {
            a.X += dyb * (dx / dy);
            a.Y += dyb;
        }

        internal static void ClipEndRight(Point a, ref Point b, double dx, double dy, double dxr)
        {
            b.X = a.X + dxr;
            b.Y = a.Y + dxr * (dy / dx);
        }

        internal static void ClipEndTop(Point a, ref Point b, double dx, double dy, double dyt)
        {
            b.X = a.X + dyt * (dx / dy);
            b.Y = a.Y + dyt;
        }

        internal static void ClipEndBottom(Point a, ref Point b, double dx, double dy, double dyb)
        {
            b.X = a.X + dyb * (dx / dy);
            b.Y = a.Y + dyb;
        }
    }
}
