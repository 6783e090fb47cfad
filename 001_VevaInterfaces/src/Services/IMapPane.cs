using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;

namespace VevaInterfaces.Services
{
    /// <summary>
    /// Defines a control that can handle the click on the rendered map and convert clicks to project coordinates, set cursor and ToolTip etc.
    /// This interface is required before the map control can be instantiated.
    /// The class containing the map event handler and rendering all the layers etc.
    /// </summary>
    public interface IMapPane : IInputElement, IExtensible, INotifyPropertyChanged
    {
        /// <summary>
        /// IMapService exposes members with the same names and types, and its RegisterContext
        /// accepts an IMapPane.
        /// </summary>
        ICollection<IAdornerPresenter> Adorners { get; }
        double CenterScale { get; }
        System.Windows.UIElement MapContainer { get; }
        double Heading { get; }
        IProjectContext Context { get; }

        /// <summary>
        /// ClearSelectionAreaViewContour takes no polygon, so it cannot remove just one of several
        /// contours set here.
        /// </summary>
        void SetAreaSelection(IPolygon viewContour);
        void ClearSelectionAreaViewContour();
        void EvaluateDipole();
        /// <summary>
        /// Tries to set the cursor of the map control, should be the preview canvas'.
        /// </summary>
        Cursor Cursor { get; set; }

        /// <summary>
        /// Updates map controls according to current mouse position
        /// </summary>
        void UpdateMouseLocation();

        /// <summary>
        /// Shows the tooltip for a Viewmodel outside the regular TargetSummary of the WPF rendering, e.g. for TemplateTarget.
        /// </summary>
        /// <param name="viewModel">The ViewModel</param>
        void ShowToolTip(object viewModel);

        /// <summary>
        /// Shows the zoom menu opposite to the framerect
        /// </summary>
        /// <param name="frameRect">The framerect</param>
        void ShowZoomMenu(Rect frameRect);

        /// <summary>
        /// Hides the tooltip.
        /// </summary>
        void HideToolTip();

        /// <summary>
        /// Transforms a point in project coordinates to viewport coordinates.
        /// </summary>
        /// <param name="projectPoint">The point in project coordinates to be transformed</param>
        /// <returns>A point in viewport coordinates</returns>
        Point ProjectToViewport(Point projectPoint);

        /// <summary>
        /// Transforms a point in viewport coordinates to project coordinates.
        /// </summary>
        /// <param name="viewportPoint">The point in viewport coordinates to be transformed</param>
        /// <returns>A point in project coordinates</returns>
        Point ViewportToProject(Point viewportPoint);

        /// <summary>
        /// Forwards to IMap.UpdateAdornersForElement(element)
        /// </summary>
        /// <param name="element"></param>
        /// <param name="forceInvalidate">force arrange and measure</param>
        void UpdateAdornersForElement(IExtensible element, bool forceInvalidate);

        /// <summary>
        /// Tests a given point for the nearest target.
        /// Instead of System.Windows.Media.HitTest point is projection point
        /// </summary>
        /// <param name="point">The given point</param>
        /// <returns>A result describing the hit object or null</returns>
        VevaTypes.MapHitTestResult HitTest(Point point);

        /// <summary>
        /// List data HitTest method base on geometry
        /// </summary>
        /// <param name="geometry">Geometry build from user selection</param>
        /// <returns>Enumerable of hit test nodes created from the geometry</returns>
        ICollection<VevaTypes.MapHitTestResult> GeometryHitTest(Geometry geometry);

        /// <summary>
        /// Translate the mapview.
        /// </summary>
        /// <param name="translation">translation</param>
        void TranslateMap(Vector translation);

        /// <summary>
        /// Drops a media file at the given media anchor position.
        /// </summary>
        /// <param name="path">The full file path</param>
        /// <param name="viewPosition">The position on the map pane</param>
        void DropMedia(string path, Point viewPosition);

        /// <summary>
        /// Return selectable group item if exist else returns null
        /// </summary>
        /// <param name="dictSelectables"> represent selectable items</param>
        /// <param name="frameRect">represent rubber bounds</param>
        /// <returns></returns>
        string GetSelectableTypeName(Dictionary<string, List<ISelectable>> dictSelectables, Rect frameRect);

        /// <summary>
        /// This is a method rather than a property, so WPF cannot bind to it; callers must query it
        /// directly.
        /// </summary>
        bool IsReady();
    }
}
