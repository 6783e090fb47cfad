using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace BriroNo.Adorners
{
    /// <summary>The corners of a field outline.</summary>
    public class ResizeFieldMemento
    {
        public ResizeFieldMemento(Point[] corners)
        {
            Corners = corners;
        }

        public Point[] Corners { get; }
    }

    /// <summary>The angle of an element and the centre it was turned about.</summary>
    public class RotateThumbMemento
    {
        public RotateThumbMemento(double angle, Point center)
        {
            Angle = angle;
            Center = center;
        }

        public double Angle { get; }

        public Point Center { get; }
    }

    /// <summary>The location and size of an element.</summary>
    public class ResizeSizeMemento
    {
        public ResizeSizeMemento(Point location, double height, double width)
        {
            Location = location;
            Height = height;
            Width = width;
        }

        public Point Location { get; }

        public double Height { get; }

        public double Width { get; }
    }

    internal static class CopyExtensions
    {
        public static Vector Copy(this Vector vector) => vector;

        public static IEnumerable<Point> Copy(this IEnumerable<Point> points) => points.ToList();
    }
}
