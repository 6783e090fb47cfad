namespace VevaInterfaces
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Represents an oriented rectangle (a rectangles rotated by angle)
    /// </summary>
    public interface IOrientedRect
    {
        /// <summary>
        /// Gets or sets a collection of all corners defining the outline of the shape.
        /// </summary>
        Point[] Corners { get; set; }

        /// <summary>
        /// Width, Height and Area refer to the rotated shape; AxisAlignedRect and the edges
        /// describe its axis-aligned bounds.
        /// </summary>
        Point CenterPoint { get; }

        double Width { get; }

        double Height { get; }

        double Area { get; }

        bool IsEmpty { get; }

        /// <summary>
        /// Indexes into Corners.
        /// </summary>
        Point this[int index] { get; set; }

        Rect AxisAlignedRect { get; }

        double Top { get; }

        double Bottom { get; }

        double Left { get; }

        double Right { get; }

        /* Helper methods */
        /// <summary>
        /// Normalizes the shape, so that the the operation width * height results in area of the shape.
        /// </summary>
        void Normalize();

        /// <summary>
        /// The transform overloads modify the shape in place.
        /// </summary>
        void Transform(GeneralTransform transform);

        void Transform(Matrix transform);

        void Transform(Func<Point,Point> transformAction);

        /// <summary>
        /// Returns wether another shape contained completely inside the current.
        /// </summary>
        /// <param name="inner">Shape to compare.</param>
        /// <returns><b>True</b> if so, otherwise <b>False</b></returns>
        bool Contains(IOrientedRect inner);

        bool Contains(Point point);

        /// <summary>
        /// Overlaps and Intersects are separate tests; Contains requires complete enclosure.
        /// </summary>
        bool Overlaps(IOrientedRect orientedRect);

        bool Overlaps(Rect rect);

        bool Intersects(IOrientedRect orientedRect);

        bool Intersects(Rect rect);
        
        string ToString(string format);
    }
}
