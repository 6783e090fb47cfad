/*
 * Lets the user drag one handle per outline corner of a field on the map, and records each
 * finished drag as an undoable step. The constructor puts an adorner presenter on the map, builds
 * the handles, and follows the field's IsLocked and IsVisible changes to show or hide that
 * presenter. Each handle is placed by its offset from the outline's center, turned into the
 * field's rotated frame. Its drag listener feeds four handlers: start saves the outline, each move
 * rewrites one corner under the mouse, abort drops the saved outline, and completion hands it to
 * the undo service. Dispose takes the presenter off the map and unhooks the subscription and every
 * handle's handlers.
 */
using CommonLightweightUtils.Dispose;
using CommonLightweightUtils.Extensions;
using CommonLightweightUtils.Memento;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UndoRedo.Contracts;
using UndoRedo.Core.Actions;
using UndoRedo.Core.Extensions;
using VevaInterfaces;
using VevaInterfaces.Services;
using MileDex;
using MileDex.DalbelixMath;
using MileDex.WPF;
using VevaViewModels.Domain;
using Cursors = System.Windows.Input.Cursors;

namespace BriroNo.Adorners.FieldResize
{
    public class UndoCapableFieldResizeThumbExtension : IUndoCapableExtension, IOriginator<ResizeFieldMemento>
    {
        private readonly IUndoService _undoService;
        private readonly MasterFieldViewModel _masterFieldViewModel;
        private readonly IMapService _mapService;
        private readonly IDisposable _notificationSubscription;
        private readonly AdornerPresenter _adornerPresenter;
        private readonly IDisposable _thumbsDisposable;
        /// <summary>
        /// Maps each handle to the index of the contour corner it moves; Relocate looks the dragged
        /// handle up here.
        /// </summary>
        private readonly Dictionary<ResizeThumb, int> _thumbs = new Dictionary<ResizeThumb, int>();

        /// <summary>
        /// Outline saved when a drag starts; null means no drag is active or it was aborted, and
        /// completion then records nothing.
        /// </summary>
        private ResizeFieldMemento _initialMemento;

        public UndoCapableFieldResizeThumbExtension(IExtensible extendedItem, IUndoService undoService)
        {
            _undoService = undoService ?? throw new ArgumentNullException(nameof(undoService));
            // A null extendedItem casts to null and throws ArgumentNullException; an item of
            // another type makes the cast throw InvalidCastException instead.
            _masterFieldViewModel = (MasterFieldViewModel)extendedItem ??
                                    throw new ArgumentNullException(nameof(extendedItem));
            _mapService = _masterFieldViewModel.MapService ?? throw new ArgumentNullException(nameof(_masterFieldViewModel.MapService));

            _adornerPresenter = new AdornerPresenter(_masterFieldViewModel);
            // With no adorner collection on the map, the presenter is not added, but handles are
            // still built.
            _mapService.Adorners?.Add(_adornerPresenter);

            // One handle is made per corner present now, so the handle count is fixed at
            // construction.
            _thumbsDisposable = CreateResizeThumbs();

            _notificationSubscription = Observable
                .FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                    h => extendedItem.PropertyChanged += h,
                    h => extendedItem.PropertyChanged -= h)
                .Where(x => x.EventArgs.PropertyName.In(nameof(_masterFieldViewModel.IsLocked), nameof(_masterFieldViewModel.IsVisible)))
                .Subscribe(x =>
                {
                    UpdatePresenterVisibility();
                }).ToDisposeHandle();
            // The subscription only reacts to later changes, so visibility is set once here and a
            // layout pass is requested to place the handles.
            UpdatePresenterVisibility();
            RefreshElementPresenter();
        }

        public void Dispose()
        {
            _mapService.Adorners?.Remove(_adornerPresenter);
            _adornerPresenter.OnRemoved();
            _notificationSubscription.Dispose();
            _thumbsDisposable.Dispose();
        }

        public void OnRemove()
        {
            Dispose();
        }

        internal void UpdatePresenterVisibility()
        {
            _adornerPresenter.Visibility = CalculateVisibility();
        }

        /// <summary>
        /// Depends only on IsVisible: a hidden field collapses the presenter, and any other state
        /// shows it, including a locked field.
        /// </summary>
        internal Visibility CalculateVisibility()
        {
            if (!_masterFieldViewModel.IsVisible)
                return Visibility.Collapsed;

            return Visibility.Visible;
        }

        private IDisposable CreateResizeThumbs()
        {
            var compositeDisposable = new CompositeDisposable();
            for (var pointIndex = 0; pointIndex < _masterFieldViewModel.Contour.Points.Count; pointIndex++)
            {
                // pointIndex is passed by value, so each handle keeps its own corner index rather
                // than the loop's final value; the contour is read again on every placement.
                var disposable = CreateResizeThumb(() => _masterFieldViewModel.Contour, pointIndex);
                compositeDisposable.Add(disposable);
            }

            return compositeDisposable;
        }

        private IDisposable CreateResizeThumb(Func<IPolygon> contourProvider, int pointIndex)
        {
            double fieldAngle = _masterFieldViewModel.Angle;
            double mapAngle = _masterFieldViewModel.IsAligned ? 0.0 : _mapService.Heading;
            var designerThumb = new ResizeThumb
            {
                Cursor = MapAngleToCursor(PlacementAlignment.Center, mapAngle + fieldAngle),
                Alignment = PlacementAlignment.Center
            };

            designerThumb.MouseEnter += ThumbOnMouseEnter;
            var thumbHandleMouseEnterListenerDispose = new DisposeHandle(() =>
            {
                designerThumb.MouseEnter -= ThumbOnMouseEnter;
            });

            // Recomputed on each layout: the field's center and this corner are projected to the
            // viewport, and their difference is turned into the field's frame.
            var placement = PlaceThumb(designerThumb, PlacementAlignment.Center, () =>
            {
                var contourPolygon = contourProvider.Invoke();

                Point center = _mapService.ProjectToViewport(contourPolygon.GetCenterPoint());
                Point corner = _mapService.ProjectToViewport(contourPolygon[pointIndex]);
                return CalculateThumbOffset(_masterFieldViewModel, _mapService.Heading, center, corner);
            });

            AdornerPresenter.SetPlacement(designerThumb, placement);
            _adornerPresenter.AddChild(designerThumb);

            _thumbs.Add(designerThumb, pointIndex);

            var cornerThumbListener = new DragListener<ResizeThumb>(designerThumb);
            cornerThumbListener.Started += OnDragStarted;
            cornerThumbListener.Changed += OnDragChanged;
            cornerThumbListener.Aborted += OnDragAborted;
            cornerThumbListener.Completed += OnDragCompleted;

            var cornerThumbListenerDisposable = new DisposeHandle(() =>
            {
                cornerThumbListener.Started -= OnDragStarted;
                cornerThumbListener.Changed -= OnDragChanged;
                cornerThumbListener.Aborted -= OnDragAborted;
                cornerThumbListener.Completed -= OnDragCompleted;
            });

            return new CompositeDisposable(thumbHandleMouseEnterListenerDispose, cornerThumbListenerDisposable);
        }

        /// <summary>
        /// Rotates the viewport vector from center to corner by minus the field angle, and also by
        /// minus the map heading unless the field is aligned. Example: offset (10, 0) on an aligned
        /// field at 90 degrees gives radAngle -π/2, cos 0, sin -1, and the result (0, -10).
        /// </summary>
        private static Vector CalculateThumbOffset
        (
            IExtensible adornedExtensible,
            double mapAngle,
            Point viewportCenterPoint,
            Point viewPortThumbCoordinate
        )
        {
            Vector offset = viewPortThumbCoordinate - viewportCenterPoint;
            double radAngle = (adornedExtensible.IsAligned
                                  ? -adornedExtensible.Angle
                                  : -adornedExtensible.Angle - mapAngle) * MathUtils.DegToRad;
            var cos = Math.Cos(radAngle);
            var sin = Math.Sin(radAngle);
            return new Vector(
                offset.X * cos - offset.Y * sin,
                offset.X * sin + offset.Y * cos
            );
        }

        /// <summary>
        /// A horizontally centered alignment stretches the placement to the content width, and a
        /// vertically centered one to the content height, each with zero extra offset. With neither
        /// centered, the placement is returned as is and opacity is left alone.
        /// </summary>
        private static RelativePlacement PlaceThumb
        (
            ResizeThumb designerThumb,
            PlacementAlignment alignment,
            Func<Vector> calculateOffsetAction
        )
        {
            var placement = new RelativePlacement(alignment.Horizontal,
                alignment.Vertical, calculateOffsetAction);

            const double interval = 0;
            if (alignment.Horizontal == HorizontalAlignment.Center)
            {
                placement.WidthRelativeToContentWidth = 1;
                placement.HeightOffset = interval;
                designerThumb.Opacity = 1.0;
                return placement;
            }

            if (alignment.Vertical == VerticalAlignment.Center)
            {
                placement.HeightRelativeToContentHeight = 1;
                placement.WidthOffset = interval;
                designerThumb.Opacity = 1.0;
            }

            return placement;
        }

        private void ThumbOnMouseEnter(object sender, MouseEventArgs mouseEventArgs)
        {
            var thumb = (ResizeThumb)sender;
            double fieldAngle = _masterFieldViewModel.Angle;
            double mapAngle = _masterFieldViewModel.IsAligned ? 0.0 : _mapService.Heading;
            thumb.Cursor = MapAngleToCursor(thumb.Alignment, mapAngle + fieldAngle);
        }

        /// <summary>
        /// Ignores both arguments and always returns the size-all cursor.
        /// </summary>
        private Cursor MapAngleToCursor(PlacementAlignment alignment, double angle)
        {
            return Cursors.SizeAll;
        }

        /// <summary>
        /// Snapshots the outline before any corner moves, so completion can record the whole drag
        /// as one step.
        /// </summary>
        protected void OnDragStarted(DragListener<ResizeThumb> drag)
        {
            _initialMemento = GetMemento();
        }

        protected void OnDragChanged(DragListener<ResizeThumb> drag)
        {
            Relocate(drag);
            RefreshElementPresenter();
        }

        /// <summary>
        /// Does nothing for an aligned or locked field. Otherwise the mouse position is turned from
        /// viewport into project coordinates and written into the dragged handle's corner.
        /// </summary>
        public void Relocate(DragListener<ResizeThumb> drag)
        {
            if (_masterFieldViewModel.IsAligned || _masterFieldViewModel.IsLocked)
                return;

            Point mousePosition = _mapService.GetMousePosition();
            var projectedMousePosition = _mapService.ViewportToProject(mousePosition);
            var pointIndex = _thumbs[drag.Target];

            _masterFieldViewModel.ModifyContour(pointIndex, projectedMousePosition);
        }

        private void OnDragAborted(DragListener<ResizeThumb> drag)
        {
            _initialMemento = null;
        }

        protected void OnDragCompleted(DragListener<ResizeThumb> drag)
        {
            if (_initialMemento is null) return;

            // Kept in a local because the field is cleared right after recording.
            var initialMemento = _initialMemento;

            // The caption comes from the ResizeField resource with the field name, with 40 passed
            // to ShortenFormat.
            var actionCaption = Properties.Resources.ResizeField.ShortenFormat(
                _masterFieldViewModel.FieldName,
                40);

            // A locked or aligned field keeps its outline, and then no step is recorded.
            this.RecordOutlineStep(initialMemento, actionCaption, _undoService, RefreshElementPresenter);
            _initialMemento = null;
        }

        protected void RefreshElementPresenter()
        {
            _adornerPresenter.InvalidateArrange();
            _adornerPresenter.InvalidateMeasure();
        }

        /// <summary>
        /// The memento takes Copy of the contour points as an array; this is the outline that undo
        /// returns to.
        /// </summary>
        public ResizeFieldMemento GetMemento()
        {
            return new ResizeFieldMemento(_masterFieldViewModel.Contour.Points.Copy().ToArray());
        }

        /// <summary>
        /// Hands all stored corners back in one ModifyContour call, whereas Relocate changes a
        /// single corner.
        /// </summary>
        public void RestoreFromMemento(ResizeFieldMemento memento)
        {
            _masterFieldViewModel.ModifyContour(memento.Corners);
        }
    }
}
