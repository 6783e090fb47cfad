using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MileDex.DalbelixMath;
using VevaInterfaces.VevaTypes;
using Xunit;

namespace Tests.MileDex
{
    public class GeometryTests
    {
        private static Polygon Square() => new Polygon(new Point(0, 0), new Point(2, 0), new Point(2, 2), new Point(0, 2));

        [Fact]
        public void Segments_intersect_measure_and_clip()
        {
            var horizontal = new Line(new Point(0, 1), new Point(4, 1));
            var vertical = new Line(new Point(2, 0), new Point(2, 3));
            var apart = new Line(new Point(5, 0), new Point(5, 3));

            Assert.True(horizontal.IntersectsWith(vertical));
            Assert.False(horizontal.IntersectsWith(apart));
            Assert.Equal(new Point(2, 1), horizontal.FindIntersectionPoint(vertical));
            Assert.Equal(2, horizontal.DistanceToLine(new Point(7, 3)), 9);
            Assert.True(horizontal.IsOnSegment(new Point(3, 1)));
            var clipped = new Line(new Point(-1, 1), new Point(5, 1));
            Assert.True(clipped.ClipLineAtRectangle(new Rect(0, 0, 4, 4)));
            Assert.Equal((new Point(0, 1), new Point(4, 1)), (clipped.P0, clipped.P1));
        }

        [Fact]
        public void A_line_from_a_point_and_a_direction_ends_at_point_plus_direction()
        {
            var line = new Line(new Point(5, 5), new Vector(1, 0));

            Assert.Equal(new Point(6, 5), line.P1);
        }

        [Fact]
        public void Polygon_maths_on_a_square()
        {
            var square = Square();
            var concave = new Polygon(new Point(0, 0), new Point(4, 0), new Point(2, 1), new Point(4, 4), new Point(0, 4));

            Assert.Equal(4, square.GetArea(), 9);
            Assert.Equal(8, square.GetPerimeter(), 9);
            Assert.True(square.Contains(new Point(1, 1)));
            Assert.False(square.Contains(new Point(3, 1)));
            Assert.True(square.IsConvex() && square.IsSimple() && square.IsRectangle() && square.IsRegular());
            Assert.False(concave.IsConvex());
            Assert.Equal("Rectangle", square.ToString());
            Assert.Equal(PolygonOrientation.Counterclockwise, square.Orientation());
            Assert.Equal(new Point(1, 1), square.GetCenterPoint());
            Assert.True(square.Overlaps(new Rect(1, 1, 5, 5)));
            Assert.Equal(new Rect(0, 0, 2, 2), square.BoundsAxisAligned);

            var hull = concave.GetConvexHull();
            Assert.Equal(4, hull.Count);
            Assert.Equal(16, hull.GetArea(), 9);
        }

        [Fact]
        public void Polygon_point_list_is_checked_and_transformed()
        {
            var square = Square();
            square.Add(new Point(-1, 1));
            square.Translate(new Vector(1, 1));
            square.RemoveAt(4);
            square.Rotate(new Point(2, 2), 180);

            Assert.Equal(new[] { new Point(3, 3), new Point(1, 3), new Point(1, 1), new Point(3, 1) }, square.Points.Select(p => new Point(Math.Round(p.X, 9), Math.Round(p.Y, 9))));
            var triangle = new Polygon(new Point(0, 0), new Point(1, 0), new Point(0, 1));
            Assert.Throws<InvalidOperationException>(() => triangle.RemoveAt(0));
            Assert.Throws<ArgumentException>(() => new Polygon(new List<Point> { new Point(0, 0), new Point(1, 1) }));
        }

        [Fact]
        public void A_bow_tie_is_not_simple()
        {
            var bowTie = new Polygon(new Point(0, 0), new Point(0, 4), new Point(4, 0), new Point(4, 4));

            Assert.False(bowTie.IsSimple());
        }

        [Fact]
        public void Distance_to_a_polygon_is_measured_to_its_edges()
        {
            var square = Square();

            Assert.Equal(3, square.DistanceToPolygon(new Point(1, 5)), 9);
            Assert.Equal(5, square.DistanceToPolygon(new Point(1, -5)), 9);
            Assert.Equal(Math.Sqrt(18), square.DistanceToPolygon(new Point(-3, 5)), 9);
            var closedRing = new Polygon(new Point(0, 0), new Point(4, 0), new Point(4, 4), new Point(0, 0));
            Assert.Equal(2, closedRing.DistanceToPolygon(new Point(4, 6)), 9);
        }

        [Fact]
        public void Convex_hull_is_open_and_skips_inner_points()
        {
            var hull = new ConvexHull(new[] { new Point(0, 0), new Point(1, 1), new Point(2, 0), new Point(2, 2), new Point(0, 2) });

            Assert.Equal(4, hull.GetResultsAsArrayOfPoint().Length);
            Assert.DoesNotContain(new Point(1, 1), hull.GetResultsAsArrayOfPoint());
            Assert.Null(new ConvexHull(new[] { new Point(0, 0), new Point(1, 1), new Point(2, 2) }).Hull);
        }

        [Fact]
        public void Polyline_length_simplification_and_rect_intersection()
        {
            var polyline = new Polyline(new Point(0, 0), new Point(3, 4), new Point(3, 10));
            var straight = new Polyline(new Point(0, 0), new Point(1, 0), new Point(2, 0));

            Assert.Equal(11, polyline.GetLength(), 9);
            Assert.True(straight.IsStraight);
            Assert.Equal(2, straight.SimplifyLine(1).Count);
            Assert.Equal(new Point(0, 1), new Polyline(new Point(-5, 1), new Point(2, 1)).FirstIntersect(new Rect(0, 0, 4, 4)));
            Assert.False(polyline.IsEnclosedBy(new Rect(-1, -1, 11, 9)));
            Assert.Throws<InvalidOperationException>(() => new Polyline(new List<Point> { new Point(0, 0) }));
            Assert.Equal(2, new Polyline(new Point(0, 0), new Point(1, 0), new Point(1, 1), new Point(0, 0)).SimplifyLineEvenly(5, 360).Count);
        }

        [Fact]
        public void Numeric_helpers_and_axis_ticks()
        {
            var axis = new AxisCalculation(0, 95, 10);

            Assert.Equal((0d, 100d, 10d), (axis.NiceMin, axis.NiceMax, axis.Interval));
            Assert.Equal("50", axis.Labels[5]);
            Assert.Equal("0.001", new AxisCalculation(0, 0.009, 10).Labels[1]);
            Assert.Equal(3, MathUtils.LimitRange(7, 0, 3));
            Assert.Equal(-2, MathUtils.Min(4, -2, 9));
            Assert.Equal(1, MathUtils.Sin((float)MathUtils.HalfPi), 3);
            Assert.Equal(12, MathUtils.GetPointBounds(0, 0).Count);
            Assert.True(0.1.IsClose(0.1000001) && 1e-12.IsZero() && 2.0.IsBetween(1, 2));
        }
    }
}
