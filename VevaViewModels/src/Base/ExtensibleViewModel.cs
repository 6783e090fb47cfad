using System;
using System.Collections.Generic;
using System.Windows;
using MileDex;
using VevaInterfaces;
using VevaInterfaces.Services;

namespace VevaViewModels.Base
{
    /// <summary>
    /// Base of the map elements that extensions (adorners and thumbs) attach to.
    /// </summary>
    public abstract class ExtensibleViewModel : BindableBase, IExtensible
    {
        private readonly List<IExtension> _extensions = new List<IExtension>();
        private IExtensionsService _extensionsService;
        private IExtensionManager _extensionManager;
        private Point _location;
        private double _width;
        private double _height;
        private double _angle;
        private bool _isLocked;
        private bool _isVisible = true;

        protected ExtensibleViewModel(IMapService mapService, IVevaSelectionService selectionService = null)
        {
            MapService = mapService;
            SelectionService = selectionService;
        }

        public IMapService MapService { get; }

        public IVevaSelectionService SelectionService { get; }

        public virtual Point Location
        {
            get => _location;
            set => SetProperty(ref _location, value);
        }

        public double Width
        {
            get => _width;
            set => SetProperty(ref _width, value);
        }

        public double Height
        {
            get => _height;
            set => SetProperty(ref _height, value);
        }

        public virtual double Angle
        {
            get => _angle;
            set => SetProperty(ref _angle, value);
        }

        public double Orientation => (Angle % 360 + 360) % 360;

        public virtual bool IsAligned => false;

        public bool IsLocked
        {
            get => _isLocked;
            set => SetProperty(ref _isLocked, value);
        }

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public virtual Rect GetOutputRectangle(double rotation, double zoomFactor, Func<Point, Point> projectToViewport)
        {
            return GetOutputRectangle(projectToViewport(Location), rotation, zoomFactor, projectToViewport);
        }

        public Rect GetOutputRectangle(Point centerPosition, double rotation, double zoomFactor, Func<Point, Point> projectToViewport)
        {
            var size = new Size(Width * zoomFactor, Height * zoomFactor);
            return new Rect(new Point(centerPosition.X - size.Width / 2, centerPosition.Y - size.Height / 2), size);
        }

        /// <summary>
        /// Removes the item's extensions and creates them again from the given service.
        /// </summary>
        public void ReapplyExtensionServer(IExtensionsService extensionsService, IExtensionManager manager)
        {
            _extensionsService = extensionsService;
            _extensionManager = manager;
            foreach (var extension in _extensions.ToArray())
                extension.OnRemove();
            _extensions.Clear();
            foreach (var rule in extensionsService.GetExtensionManagersForItem(this))
                _extensions.AddRange(extensionsService.CreateExtensions(rule, this));
        }

        /// <summary>
        /// Rebuilds the extensions from the service they were last applied with, if any.
        /// </summary>
        public void ReapplyExtensionServer()
        {
            if (_extensionsService != null)
                ReapplyExtensionServer(_extensionsService, _extensionManager);
        }
    }
}
