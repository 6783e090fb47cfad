using System;
using System.Windows;
using System.Windows.Input;
using BriroNo.Adorners;
using VevaInterfaces;

namespace BriroNo.AdditionalThumbs
{
    /// <summary>
    /// A handle above an element that turns it about its location in whole degrees.
    /// </summary>
    public class RotateThumbExtension : ExtensionBase
    {
        private Point _centerView;
        private Vector _startVector;
        private double _initialAngle;

        public RotateThumbExtension(IExtensible extendedItem) : base(extendedItem)
        {
            var thumb = new RotateThumb { Cursor = Cursors.Hand };
            AdornerPresenter.SetPlacement(thumb, new RelativePlacement(HorizontalAlignment.Center, VerticalAlignment.Top, () => new Vector(0, -16)));
            Presenter.AddChild(thumb);
            var drag = new DragListener<RotateThumb>(thumb);
            drag.Started += OnDragRotateStarted;
            drag.Changed += OnDragRotateChanged;
            drag.Aborted += OnDragAborted;
            drag.Completed += OnDragRotateCompleted;
        }

        protected virtual void OnDragRotateStarted(DragListener<RotateThumb> drag)
        {
            var map = ExtendedItem.MapService;
            _centerView = map.ProjectToViewport(ExtendedItem.Location);
            _startVector = map.GetMousePosition() - _centerView;
            _initialAngle = ExtendedItem.Angle;
        }

        protected virtual void OnDragRotateChanged(DragListener<RotateThumb> drag)
        {
            var turned = Vector.AngleBetween(_startVector, ExtendedItem.MapService.GetMousePosition() - _centerView);
            ExtendedItem.Angle = _initialAngle + Math.Round(turned, 0);
            UpdateAccordingElementAdorner();
        }

        protected virtual void OnDragAborted(DragListener<RotateThumb> drag)
        {
            ExtendedItem.Angle = _initialAngle;
            UpdateAccordingElementAdorner();
        }

        protected virtual void OnDragRotateCompleted(DragListener<RotateThumb> drag)
        {
        }

        protected void UpdateAccordingElementAdorner()
        {
            ExtendedItem.MapService.UpdateAdornersForElement(ExtendedItem, true);
        }
    }
}
