/*
 * Polygon contract that enumerates its vertices as points. It offers shape tests, containment and
 * overlap checks, measurements, editing of the vertex list, rotation, translation, inflation and
 * convex hulls.
 */
namespace VevaInterfaces
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;

    using VevaTypes;

    public interface IPolygon : IEnumerable<Point>
    {
        // The nth vertex.
        Point this[int index] { get; set; }

        ReadOnlyCollection<Point> Points { get; }

        int Count { get; }

        Rect BoundsAxisAligned { get; }

        /// <summary>
        /// BoundsOptimized returns an oriented rectangle, unlike the axis-aligned Rect of
        /// BoundsAxisAligned.
        /// </summary>
        IOrientedRect BoundsOptimized { get; }

        bool IsConvex();

        bool IsSimple();

        bool IsRegular();

        double CalculateInteriorAngle();

        bool IsRectangle();

        bool IsCircle();

        /// <summary>
        /// Contains is overloaded for a point set, a Rect and a single point.
        /// </summary>
        bool Contains(IEnumerable<Point> points);

        bool Contains(Rect rect);

        bool Contains(Point point);

        double GetPerimeter();

        bool IsClockwise();

        double GetArea();

        double GetRectangleArea();

        /* Adds another point to the polygon */
        void Add(Point point);

        void AddRange(IEnumerable<Point> points);

        void Remove(Point point);

        void RemoveAt(int index);

        void Insert(int index, Point point);

        void Reverse();

        IPolygon GetConvexHull();

        IPolygon GetConvexHull(double delta);

        /// <summary>
        /// Takes two points describing an edge and returns an oriented rectangle.
        /// </summary>
        IOrientedRect CalcMinBoundingRectFromEdge(Point p1, Point p2);

        Point GetCenterPoint();

        bool Intersects(IPolygon polygon);

        bool Overlaps(IPolygon polygon2);

        bool Overlaps(Rect rect);

        double DistanceToPolygon(Point point);

        PolygonOrientation Orientation();

        void Rotate(Point origin, double degrees);

        void Translate(Vector offset);

        /// <summary>
        /// Inflated returns a polygon, unlike Rotate and Translate, which return void.
        /// </summary>
        IPolygon Inflated(double delta);

        /// <summary>
        /// Redeclares object.ToString as part of the contract.
        /// </summary>
        string ToString();
    }
}
