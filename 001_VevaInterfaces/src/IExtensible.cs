namespace VevaInterfaces
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;

    using Services;

    /// <summary>
    /// Represents the base of spatial objects (like an 'Entity')
    /// </summary>
    public interface IExtensible : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the location of the object.
        /// </summary>
        Point Location { get; set; }

        /// <summary>
        /// Gets or sets the width of the object in it's own coordinate system.
        /// </summary>
        double Width { get; set; }

        /// <summary>
        /// Gets or sets the height of the object in it's own coordinate system.
        /// </summary>
        double Height { get; set; }

        /// <summary>
        /// Gets or sets the angle of the object.
        /// </summary>
        double Angle { get; set; }

        /// <summary>
        /// Gets the orientiation of the object, for instance in the range [0, 360) in the case of integer values.
        /// </summary>
        double Orientation { get; }

        /// <summary>
        /// Read-only here, unlike the settable IsAligned on media.
        /// </summary>
        bool IsAligned { get; }

        bool IsLocked { get; }

        /// <summary>
        /// Gets a value indicating whether the current object is visible.
        /// </summary>
        bool IsVisible { get; }

        IMapService MapService { get; }

        IVevaSelectionService SelectionService { get; }

        /// <summary>
        /// Returns the actual spacial presentation for this object.
        /// </summary>
        /// <param name="rotation">Rotation of the map</param>
        /// <param name="zoomFactor">Zoom factor of the map</param>
        /// <param name="projectToViewport">Projection function</param>
        /// <returns>The output rectangle</returns>
        Rect GetOutputRectangle(double rotation, double zoomFactor, Func<Point, Point> projectToViewport);

        /// <summary>
        /// Returns the actual spatial presentation of this object for a given position.
        /// </summary>
        /// <param name="centerPosition">Center position of the object in screen projected coordinates</param>
        /// <param name="rotation">Rotation of the map</param>
        /// <param name="zoomFactor">Zoom factor of the map</param>
        /// <param name="projectToViewport">Projection function</param>
        /// <returns>The output rectangle</returns>
        Rect GetOutputRectangle(Point centerPosition, double rotation, double zoomFactor, Func<Point, Point> projectToViewport);

        /// <summary>
        /// Rebuilds the item's extensions from the given service and manager.
        /// </summary>
        void ReapplyExtensionServer(IExtensionsService extensionsService, IExtensionManager manager);
    }
}
