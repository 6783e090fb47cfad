/*
 * An open chain of at least two points whose segments join consecutive points, with no closing
 * segment back to the start. It measures length and straightness and tests segment crossings
 * against another polyline. SimplifyLine thins the chain by keeping vertices whose bend meets a
 * threshold. SimplifyLineEvenly keeps every samplingStep-th point and adds in-between points where
 * a group bends too far. The rectangle queries find where the chain first enters a Rect, trying
 * the cheap FastFirstIntersect first and then, in FirstIntersect, every segment against every
 * rectangle edge.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using VevaInterfaces.VevaTypes;
using System.Linq;
using VevaInterfaces;

namespace MileDex.DalbelixMath
{
    public class Polyline : PolyObject
    {
        /// <summary>
        /// True when every interior point lies on the segment from the first point to the last, as
        /// Line.IsOnSegment judges; a two-point chain is always straight.
        /// </summary>
        public bool IsStraight
        {
            get
            {
                var baseLine = new Line(_points[0], _points[Count - 1]);
                
                for (int i = 1; i < Count - 1; i++)
                {
                    if (!baseLine.IsOnSegment(_points[i]))
                    {
                        return false;
                    }

                }

                return true;
            }
        }

        public Polyline(Point pointA, Point pointB, params Point[] additionalPoints)
            : base(new List<Point>(2 + additionalPoints.Length))
        {
            _points.Add(pointA);
            _points.Add(pointB);
            _points.AddRange(additionalPoints);
        }

        /// <summary>
        /// The sequence is copied into a list first, so the IList constructor can check its size.
        /// </summary>
        public Polyline(IEnumerable<Point> points)
            : this(points.ToList())
        {
        }

        public Polyline(IList<Point> points)
            : base(new List<Point>(points.Count))
        {
            if (points.Count < 2)
            {
                throw new InvalidOperationException("Polylines must have at least two points!");
            }

            _points.AddRange(points);
        }

        protected override void SizeCheck(int currentSize, int delta)
        {
            if(currentSize + delta < 2)
            {
                throw new InvalidOperationException("Polylines must have at least two points!");
            }
        }

        /// <summary>
        /// Sum of consecutive segment lengths with no closing segment: (0,0), (3,0), (3,4) gives 3
        /// + 4 = 7.
        /// </summary>
        public double GetLength()
        {
            var numOfPoints = Count;
            double length = 0;

            if (numOfPoints > 1)
            {
                for (int i = 1; i < numOfPoints; i++)
                {
                    length += _points[i].DistanceTo(_points[i - 1]);
                }
            }

            return length;
        }

        public bool DoLinesIntersect(Polyline line2)
        {
            // Every segment of this polyline is tested against every segment of the other, and the
            // first crossing returns true.
            for (int j = 1; j < Count; j++)
            {
                var line1 = new Line(_points[j - 1], _points[j]);

                for (int i = 1; i < line2.Count; i++)
                {
                    var line3 = new Line(line2.Points[i - 1], line2.Points[i]);

                    if (line1.IntersectsWith(line3))
                    {
                        return true;
                    }
                }
            }

            return false;

        }

        public Polyline SimplifyLineEvenly(int samplingStep, double angleTreshhold, int subdivideFactor = 2)
        {
            var count = Count;
            if (count < 3)
            {
                return this;
            }

            List<Point> points = new List<Point> //new points for new simplified polyline
            {
                _points[0]
            };

            int i = 0;

            // Each pass adds the end point of one group of samplingStep segments, after
            // DoSubdivideTest has inserted any in-between points, so the output stays in chain
            // order. With 10 points and a step of 3 the groups end at indices 3, 6 and 9 and
            // nothing is left over; with 11 points a last short group remains.
            for (; (i + 1) * samplingStep < count; i++)
            {
                int start = i * samplingStep;
                int end = (i + 1) * samplingStep;

                DoSubdivideTest(start, end, angleTreshhold, subdivideFactor, samplingStep, _points, points);

                points.Add(_points[end]);
            }

            //there are some points remaining after the last group, add them (by index, since a
            //closed polyline ends on a point equal to its first)
            if (i * samplingStep < count - 1)
            {
                // For 11 points and step 3 this is start 9 and end 10, so the step passed on
                // becomes 1.
                int start = i * samplingStep;
                int end = Count - 1;
                samplingStep = end - start; //last step may be different when count is not divisible by step count

                DoSubdivideTest(start, end, angleTreshhold, subdivideFactor, samplingStep, _points, points);

                points.Add(_points[count - 1]);
            }

            return new Polyline(points);
        }

        /// <summary>
        /// Compares the group's first segment, start to start + 1, with its last, end − 1 to end,
        /// through the eight-value CalculateAngle overload. Above the threshold it inserts
        /// subdivideFactor − 1 points at multiples of samplingStep / subdivideFactor, an integer
        /// quotient: start 6, step 6 and factor 3 add indices 8 and 10.
        /// </summary>
        private void DoSubdivideTest(int startIndex, int endIndex, double angleTreshhold, int subdivideFactor,
            int samplingStep, IList<Point> input, IList<Point> output)
        {
            Point a = input[startIndex];
            Point b = input[startIndex + 1];
            Point c = input[endIndex - 1];
            Point d = input[endIndex];

            Line.CalculateAngle(a.X, a.Y, b.X, b.Y, c.X, c.Y, d.X, d.Y, out double angle);

            if (angle > angleTreshhold)
            {
                for (int j = 1; j < subdivideFactor; j++)
                {
                    int index = startIndex + (samplingStep / subdivideFactor) * j;

                    output.Add(input[index]);
                }
            }

        }

        public Polyline SimplifyLine(double angleThreshold)
        {
            int ptCount = Count;
            if (ptCount < 3)
            {
                return this;
            }

            // Walks the triples prev, curr, next and keeps curr when the angle between prev→curr
            // and curr→next reaches the threshold. prevPt advances to currPt even when currPt was
            // dropped, so each bend is measured between the original neighbouring segments, not
            // from the last kept point. The first and last points are always kept, so the result
            // still has at least two.
            Point prevPt = _points[0];
            Point currPt = _points[1];

            List<Point> pts = new List<Point>() { prevPt };

            for (int i = 1; i < ptCount - 1; i++)
            {
                Point nextPt = _points[i + 1];

                Line.CalculateAngle(prevPt.X, prevPt.Y, currPt.X, currPt.Y,
                    currPt.X, currPt.Y, nextPt.X, nextPt.Y, out double angle);

                if (angle >= angleThreshold)
                {
                    pts.Add(currPt);
                }

                prevPt = currPt;
                currPt = nextPt;
            }

            pts.Add(_points[ptCount - 1]); //always add the last endpoint

            return new Polyline(pts);
        }

        public bool IsEnclosedBy(Rect rect)
        {
            // Only the points are tested; since a rectangle is convex, every segment between
            // enclosed points is enclosed too.
            foreach (var point in _points)
            {
                if (!rect.Contains(point))
                {
                    return false;
                }
            }

            return true;
        }

        public Point? FastFirstIntersect(Rect rect)
        {
            // Finds the first point inside the rectangle. If that is point 0 it is returned as is;
            // otherwise the segment leading into the rectangle is clipped against it. A chain that
            // crosses the rectangle without any point inside returns null here, a case
            // FirstIntersect covers.
            int intersectsIndex = -1;

            for (int i = 0; i < Count; i++)
            {
                Point point = _points[i];
                if (rect.Contains(point))
                {
                    intersectsIndex = i;
                    break;
                }
            }

            if (intersectsIndex == -1)
            {
                return null;
            }

            if (intersectsIndex == 0)
            {
                return _points[0];
            }

            // intersectsIndex is the first point inside, so insidePoint holds the point before it,
            // which lies outside, and outsidePoint holds the point inside.
            Point insidePoint = _points[intersectsIndex - 1];
            Point outsidePoint = _points[intersectsIndex];

            var line = new Line(insidePoint, outsidePoint);
            var intersect = line.FindIntersectionPoint(rect);
            if (intersect != null)
            {
                return intersect;
            }

            throw new InvalidOperationException("Invalid state! If one point lies within a rectangle and another one outside there MUST be an intersection point!");
        }

        public void FastFirstIntersect(Rect rect, out Point? intersect, out Line? rectEdge)
        {
            // Same search as the overload above, but it also reports the rectangle edge hit. When
            // point 0 is already inside, or no point is, rectEdge stays null and nothing is
            // thrown.
            intersect = null;
            rectEdge = null;

            int intersectsIndex = -1;

            for (int i = 0; i < Count; i++)
            {
                Point point = _points[i];
                if (rect.Contains(point))
                {
                    intersectsIndex = i;
                    break;
                }
            }

            if (intersectsIndex == -1)
            {
                return;
            }

            if (intersectsIndex == 0)
            {
                intersect = _points[0];
                return;
            }

            Point insidePoint = _points[intersectsIndex - 1];
            Point outsidePoint = _points[intersectsIndex];

            var line = new Line(insidePoint, outsidePoint);

            line.FindIntersectionPoint(rect, out intersect, out rectEdge);
        }

        public Point? FirstIntersect(Rect rect)
        {
            var intersect = FastFirstIntersect(rect);
            if (intersect != null)
            {
                return intersect;
            }

            // Fallback for chains that cross the rectangle without any point inside: each segment,
            // in order, is tested against each edge from GetEdges, and the first hit is returned.
            var rectLines = rect.GetEdges();

            for (int i = 1; i < Count; i++)
            {
                Line line = new Line(_points[i - 1], _points[i]);

                foreach (var rectLine in rectLines)
                {
                    intersect = line.FindIntersectionPoint(rectLine);
                    if (intersect != null)
                    {
                        return intersect;
                    }
                }
            }

            return null;
        }

        public void FirstIntersect(Rect rect, out Point? intersect, out Line? rectEdge)
        {
            // When FastFirstIntersect finds point 0 inside, intersect is set while rectEdge stays
            // null.
            FastFirstIntersect(rect, out intersect, out rectEdge);
            if (intersect != null)
            {
                return;
            }

            var rectLines = rect.GetEdges();

            for (int i = 1; i < Count; i++)
            {
                Line line = new Line(_points[i - 1], _points[i]);

                foreach (var rectLine in rectLines)
                {
                    intersect = line.FindIntersectionPoint(rectLine);
                    if (intersect != null)
                    {
                        rectEdge = rectLine;
                        return;
                    }
                }
            }

            return;
        }

        public Line? GetSegment(Point point)
        {

            // Returns the first segment, in chain order, whose start equals the point or which
            // IsOnSegment accepts; if none does, the result is null.
            for (int i = 1; i < Count; i++)
            {
                Line segment = new Line(_points[i - 1], _points[i]);

                if (point == _points[i - 1] || segment.IsOnSegment(point))
                {
                    return segment;
                }
            }

            return null;
        }

        public override string ToString()
        {
            return $"{Count}-point polyline";
        }
    }
}
