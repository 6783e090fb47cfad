using System;
using System.Collections.Generic;
using System.Windows;
using VevaInterfaces;

namespace MileDex.DalbelixMath
{
    public static class GeometryExtensions
    {
        public static double DistanceTo(this Point point, Point other) => (other - point).Length;

        public static bool IsClose(this Point point, Point other, double tolerance) => point.DistanceTo(other) <= tolerance;

        /// <summary>
        /// Top, right, bottom and left edge, clockwise on screen.
        /// </summary>
        public static Line[] GetEdges(this Rect rect) => new[]
        {
            new Line(rect.TopLeft, rect.TopRight),
            new Line(rect.TopRight, rect.BottomRight),
            new Line(rect.BottomRight, rect.BottomLeft),
            new Line(rect.BottomLeft, rect.TopLeft)
        };

        /// <summary>
        /// The corners: top left, top right, bottom right, bottom left.
        /// </summary>
        public static List<Point> ToList(this Rect rect) => new List<Point> { rect.TopLeft, rect.TopRight, rect.BottomRight, rect.BottomLeft };

        public static Vector GetOrthogonal(this Vector vector) => new Vector(-vector.Y, vector.X);

        /// <summary>
        /// Even-odd rule: a point on an edge may count either way.
        /// </summary>
        public static bool IsInsidePolygon(this Point point, IPolygon polygon)
        {
            var inside = false;
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                Point a = polygon[i], b = polygon[j];
                if ((a.Y > point.Y) != (b.Y > point.Y) && point.X < (b.X - a.X) * (point.Y - a.Y) / (b.Y - a.Y) + a.X)
                    inside = !inside;
            }
            return inside;
        }
    }
}
