using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using VevaInterfaces;

namespace BriroNo.Adorners
{
    /// <summary>
    /// Eight handles on the corners and edges of an element. Dragging one moves that side or
    /// corner while the opposite one stays where it is.
    /// </summary>
    public class ResizeThumbExtension : ExtensionBase
    {
        private Point _startMouse;
        private ResizeSizeMemento _start;

        public ResizeThumbExtension(IExtensible extendedItem) : base(extendedItem)
        {
            foreach (var horizontal in new[] { HorizontalAlignment.Left, HorizontalAlignment.Center, HorizontalAlignment.Right })
            foreach (var vertical in new[] { VerticalAlignment.Top, VerticalAlignment.Center, VerticalAlignment.Bottom })
            {
                if (horizontal == HorizontalAlignment.Center && vertical == VerticalAlignment.Center)
                    continue;
                var thumb = new ResizeThumb
                {
                    Alignment = new PlacementAlignment(horizontal, vertical),
                    Cursor = horizontal == HorizontalAlignment.Center ? Cursors.SizeNS
                        : vertical == VerticalAlignment.Center ? Cursors.SizeWE
                        : (horizontal == HorizontalAlignment.Left) == (vertical == VerticalAlignment.Top) ? Cursors.SizeNWSE : Cursors.SizeNESW
                };
                AdornerPresenter.SetPlacement(thumb, new RelativePlacement(horizontal, vertical, null));
                Presenter.AddChild(thumb);
                var drag = new DragListener<ResizeThumb>(thumb);
                drag.Started += OnDragStarted;
                drag.Changed += OnDragChanged;
                drag.Aborted += OnDragAborted;
                drag.Completed += OnDragCompleted;
            }
        }

        protected virtual void OnDragStarted(DragListener<ResizeThumb> drag)
        {
            InitializeStartConditions();
        }

        protected virtual void OnDragChanged(DragListener<ResizeThumb> drag)
        {
            Resize(ExtendedItem, CalculateResizeinfo(drag));
            RefreshElementPresenter();
        }

        protected virtual void OnDragAborted(DragListener<ResizeThumb> drag)
        {
            Resize(ExtendedItem, _start);
            RefreshElementPresenter();
        }

        protected virtual void OnDragCompleted(DragListener<ResizeThumb> drag)
        {
            RefreshElementPresenter();
        }

        protected void InitializeStartConditions()
        {
            _startMouse = ExtendedItem.MapService.GetMousePosition();
            _start = new ResizeSizeMemento(ExtendedItem.Location, ExtendedItem.Height, ExtendedItem.Width);
        }

        /// <summary>
        /// The element's new location (its centre) and size for the mouse's current position.
        /// </summary>
        protected ResizeSizeMemento CalculateResizeinfo(DragListener<ResizeThumb> drag)
        {
            var map = ExtendedItem.MapService;
            var angle = ExtendedItem.IsAligned ? ExtendedItem.Angle : ExtendedItem.Angle + map.Heading;
            var toElement = Matrix.Identity;
            toElement.Rotate(-angle);
            var moved = toElement.Transform(map.GetMousePosition() - _startMouse) / map.CenterScale;

            var alignment = drag.Target.Alignment;
            var horizontalSign = Sign((int)alignment.Horizontal);
            var verticalSign = Sign((int)alignment.Vertical);
            var width = Math.Max(0, _start.Width + horizontalSign * moved.X);
            var height = Math.Max(0, _start.Height + verticalSign * moved.Y);

            // The centre moves by half the change, on the dragged side, turned back into the map.
            var centerShift = new Vector(horizontalSign * (width - _start.Width) / 2, verticalSign * (height - _start.Height) / 2) * map.CenterScale;
            toElement.Invert();
            var location = map.ViewportToProject(map.ProjectToViewport(_start.Location) + toElement.Transform(centerShift));
            return new ResizeSizeMemento(location, height, width);
        }

        protected void Resize(IExtensible item, ResizeSizeMemento info)
        {
            item.Location = info.Location;
            item.Width = info.Width;
            item.Height = info.Height;
        }

        protected void RefreshElementPresenter()
        {
            Presenter.InvalidateArrange();
            Presenter.InvalidateMeasure();
        }

        // Left/top handles grow the element against the axis, right/bottom ones with it.
        private static int Sign(int alignment) => alignment == 0 ? -1 : alignment == 2 ? 1 : 0;
    }
}
