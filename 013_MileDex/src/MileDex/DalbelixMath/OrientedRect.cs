using VevaInterfaces;

namespace MileDex.DalbelixMath
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Text;
    using System.Windows;
    using System.Windows.Media;
    using System.Linq;

    using static System.Math;
    using System.Collections;

    /// Represents a rectangle in relation to a plane axis. The edges aren't necessarily parallel to the axis,
    /// they can be tilted.
    /// Corners cannot auto-ordered in any way. They just have to be four points that for an
    /// empty rectangle with all point the same.
    /// A new rect class is needed because the already existing ones don't support rotation.
    public class OrientedRect : IOrientedRect
    {
        private Point[] _corners;

        /// <summary>
        /// Corners follow WPF's TopLeft, TopRight, BottomRight, BottomLeft, so Width and Height
        /// match the Rect's own.
        /// </summary>
        public OrientedRect(Rect rect) : this(rect.TopLeft, rect.TopRight, rect.BottomRight, rect.BottomLeft)
        {

        }

        public OrientedRect(Point corner1, Point corner2, Point corner3, Point corner4) :
            this(new[] { corner1, corner2, corner3, corner4 })
        {

        }

        public OrientedRect(IOrientedRect rect) : this(rect.Corners[0], rect.Corners[1], rect.Corners[2], rect.Corners[3])
        {

        }

        public OrientedRect(Point[] corners)
        {
            // The array is kept as given, not copied, so later writes through the indexer or the
            // transforms also change the caller's array.
            Corners = corners;
        }

        public Point[] Corners
        {
            get { return _corners; }
            set
            {
                // A null array throws a NullReferenceException here rather than an
                // ArgumentException.
                if (value.Length != 4)
                {
                    throw new ArgumentException("Corners have to consist of exactly four points!");
                }

                _corners = value;
            }
        }

        public Point this[int index]
        {
            get
            {
                return Corners[index];
            }
            set
            {
                Corners[index] = value;
            }
        }

        public double Width { get { return Corners[0].DistanceTo(Corners[1]); } }
        /// <summary>
        /// Width and Height are taken as side lengths, so Area equals the true area only when the
        /// corners really form a rectangle in order.
        /// </summary>
        public double Height { get { return Corners[1].DistanceTo(Corners[2]); } }

        public double Area { get { return Width * Height; } }
        /// <summary>
        /// The check uses a fixed absolute tolerance of 1e-7 on the area, not one relative to the
        /// size.
        /// </summary>
        public bool IsEmpty { get { return Area.IsClose(0.0, 1e-07); } }

        public Point CenterPoint
        {
            get
            {
                // The average of the four corners equals the true centre only for a parallelogram.
                double x = (Corners[0].X + Corners[1].X + Corners[2].X + Corners[3].X) / 4.0;
                double y = (Corners[0].Y + Corners[1].Y + Corners[2].Y + Corners[3].Y) / 4.0;

                return new Point(x, y);
            }
        }

        public Rect AxisAlignedRect
        {
            get
            {
                double minX = double.MaxValue;
                double maxX = double.MinValue;
                double minY = double.MaxValue;
                double maxY = double.MinValue;

                foreach (Point point in Corners)
                {
                    minX = Min(minX, point.X);
                    maxX = Max(maxX, point.X);

                    minY = Min(minY, point.Y);
                    maxY = Max(maxY, point.Y);
                }

                return new Rect(new Point(minX, minY), new Point(maxX, maxY));
            }
        }

        public double Top { get { return AxisAlignedRect.Top; } }
        public double Bottom { get { return AxisAlignedRect.Bottom; } }
        public double Left { get { return AxisAlignedRect.Left; } }
        public double Right { get { return AxisAlignedRect.Right; } }

        /// <summary>
        /// One point yields an empty rect. Two points yield a flat rect along their segment with
        /// corners p0,p0,p1,p1, so its Width is 0. Three or more points yield the polygon's minimum
        /// bounding box.
        /// </summary>
        public static OrientedRect FromPoints(IList<Point> points)
        {
            if (points.Count == 0)
            {
                throw new ArgumentException("Must have at least one point!");
            }

            if (points.Count == 1)
            {
                return new OrientedRect(points[0], points[0], points[0], points[0]);
            }

            if (points.Count == 2)
            {
                return new OrientedRect(points[0], points[0], points[1], points[1]);
            }

            var polygon = new Polygon(points);
            return new OrientedRect(polygon.GetOrientedMinimumBoundingBox(null).Corners);
        }

        /// Makes sure that we don't have self-intersecting edges.
        /// The sum (x2-x1) × (y2+y1) of the edges of a rectangle will be positive
        /// if the rectangle is clockwise, and negative if it is counter-clockwise.
        /// We're checking the top edge and the right edge.
        /// 
        /// From http://stackoverflow.com/questions/1165647/how-to-determine-if-a-list-of-polygon-points-are-in-clockwise-order
        public void Normalize()
        {
            if ((Corners[1].X - Corners[0].X) * (Corners[2].Y - Corners[0].Y) -
                (Corners[1].Y - Corners[0].Y) * (Corners[2].X - Corners[0].X) < 0)
            {
                Point left = Corners[1];
                Corners[1] = Corners[3];
                Corners[3] = left;
            }
        }

        public void Transform(GeneralTransform transform)
        {
            for (int i = 0; i < Corners.Length; i++)
            {
                Corners[i] = transform.Transform(Corners[i]);
            }
        }

        public void Transform(Matrix transform)
        {
            for (int i = 0; i < Corners.Length; i++)
            {
                Corners[i] = transform.Transform(Corners[i]);
            }
        }

        public void Transform(Func<Point, Point> transformAction)
        {
            for (int i = 0; i < Corners.Length; i++)
            {
                Corners[i] = transformAction(Corners[i]);
            }
        }

        public bool Contains(IOrientedRect inner)
        {
            return this.Contains(inner[0]) && this.Contains(inner[1]) &&
                this.Contains(inner[2]) && this.Contains(inner[3]);
        }

        public bool Contains(Point point)
        {
            bool result = false;
            int j = Corners.Length - 1;

            for (int i = 0; i < Corners.Length; i++)
            {
                if ((Corners[i].Y < point.Y && Corners[j].Y >= point.Y) ||
                    (Corners[j].Y < point.Y && Corners[i].Y >= point.Y))
                {
                    if (Corners[i].X + (point.Y - Corners[i].Y) / (Corners[j].Y - Corners[i].Y) * (Corners[j].X - Corners[i].X) < point.X)
                    {
                        result = !result;
                    }
                }

                j = i;
            }

            return result;
        }

        /// Returns whether the two rectangles overlap, i.e. one of them
        /// encloses the other or their edges intersect.
        public bool Overlaps(IOrientedRect orientedRect)
        {
            return Contains(orientedRect) || orientedRect.Contains(this) || Intersects(orientedRect);
        }


        public bool Overlaps(Rect rect)
        {
            // ReSharper disable once RedundantNameQualifier
            return Overlaps(new OrientedRect(rect));
        }

        // Note that this method doesn't check if one rect is fully enclosed in the other.
        public bool Intersects(IOrientedRect orientedRect)
        {
            // We have to cross-check all lines (there are no angle usually) against the other rect
            int count1 = Corners.Length;
            int count2 = orientedRect.Corners.Length;

            for (int i = 0; i < count1; i++)
            {
                Point p11 = Corners[i];
                Point p12 = i == count1 - 1 ? Corners[0] : Corners[i + 1];

                for (int j = 0; j < count2; j++)
                {
                    // Each edge runs from corner i to the next, wrapping from the last corner back
                    // to the first, and every edge pair is tested: 16 tests for two rects.
                    Point p21 = orientedRect[j];
                    Point p22 = j == count2 - 1 ? orientedRect[0] : orientedRect[j + 1];

                    Line line1 = new Line(p11, p12);
                    Line line2 = new Line(p21, p22);

                    if (line1.IntersectsWith(line2))
                    {
                        return true;
                    }
                }
            }

            // No lines intersected
            return false;
        }

        // ReSharper disable once RedundantOverload.Global
        // ReSharper disable once RedundantOverload.Local
        public bool Intersects(Rect rect)
        {
            // ReSharper disable once RedundantNameQualifier
            return Intersects(new OrientedRect(rect));
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Reference equality, which also skips the corner comparison.
            if (obj == this)
            {
                return true;
            }

            OrientedRect other = obj as OrientedRect;
            if (other == null)
            {
                return false;
            }

            // Corners are compared index by index within 1e-7, so the same rectangle with a
            // rotated or reversed corner order counts as unequal. GetHashCode is not overridden
            // here.
            return other.Corners.Length == this.Corners.Length && Corners.Length == 4 &&
                other.Corners[0].IsClose(this.Corners[0], 1e-07) &&
                other.Corners[1].IsClose(this.Corners[1], 1e-07) &&
                other.Corners[2].IsClose(this.Corners[2], 1e-07) &&
                other.Corners[3].IsClose(this.Corners[3], 1e-07);
        }

        public override string ToString()
        {
            return ToString("F2");
        }

        public string ToString(string format)
        {
            StringBuilder stringBuilder = new StringBuilder();

            foreach (Point point in Corners)
            {
                string x = point.X.ToString(format);
                string y = point.Y.ToString(format);
                stringBuilder.Append("(" + x + "/" + y + ")  ");
            }

            return stringBuilder.ToString();
        }

        // ----- helpers -----

        // Quick-and-dirty optimization, to make sure checking all corners doesn't
        // slow down the app in release
        [Conditional("DEBUG")]
        private void DebugRectangleCheck()
        {
            if (Corners.Length != 4)
            {
                throw new ArgumentException("Corners point array requires exactly four points!");
            }

            if (Corners.Any(p => double.IsNaN(p.X) || double.IsNaN(p.Y)))
            {
                throw new ArgumentException("All corner points need to contain valid values different from double.NaN!");
            }

            // Check if angles are right angles (90°), but we use a tolerance because of the rounding involved.
            double angle = Abs(Line.CalculateAngle(Corners[0].X, Corners[0].Y, Corners[1].X, Corners[1].Y, Corners[3].X, Corners[3].Y));
            Logger.WriteWarningOnce("OrientedRect tolerance is too big!");
            double tolerance = 0.5;
            double tolerancePercent = 1e-3;

            // Empty rects return early because their corner angle is meaningless and the side
            // ratio below would divide by zero.
            if (IsEmpty)
            {
                return;
            }

            if (Abs(angle - 90) > tolerance)
            {
                Logger.WriteWarning($"The OrientedRect corner angle is {angle}°. Should be 90°!");
            }

            // Once we determined that we have a rectangle, check if it is really one
            double d1 = Corners[0].DistanceTo(Corners[1]);
            double d2 = Corners[2].DistanceTo(Corners[3]);

            // The relative difference of opposite sides, with a tolerance of 0.1%. Example: d1 =
            // 100 and d2 = 100.2 gives 0.002, which exceeds 0.001 and raises the warning.
            if (Abs((d1 - d2) / d1) > tolerancePercent)
            {
                Logger.WriteWarningOnce("The OrientedRect is no real rectangle!");
            }
        }
    }
}
