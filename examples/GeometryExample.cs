using System;
using System.Windows;
using MileDex.DalbelixMath;

namespace Examples
{
    /// <summary>
    /// 013: a polygon's area, convex hull and containment test.
    /// </summary>
    internal static class GeometryExample
    {
        public static void Run()
        {
            Console.WriteLine("MileDex: polygon geometry");
            var polygon = new Polygon(new Point(0, 0), new Point(4, 0), new Point(2, 1), new Point(4, 4), new Point(0, 4));
            Console.WriteLine($"  polygon {string.Join(" ", polygon.Points)}: area {polygon.GetArea()}, convex {polygon.IsConvex()}, simple {polygon.IsSimple()}");
            var hull = polygon.GetConvexHull();
            Console.WriteLine($"  convex hull {string.Join(" ", hull.Points)}: area {hull.GetArea()}");
            foreach (var point in new[] { new Point(3, 1), new Point(1, 1) })
                Console.WriteLine($"  contains {point}: polygon {polygon.Contains(point)}, hull {hull.Contains(point)}");
        }
    }
}
