/*
 * Shows a rotate handle beside a master field's first edge, turns the field while the user drags
 * it, and records the finished turn as one undo step. The constructor listens for lock and
 * visibility changes and builds the thumb with its drag listener; both are released in OnRemove.
 * Drag start captures the pivot, the starting mouse vector, the angle and a memento, and pauses
 * map layer updates. Each change sets the angle to the start angle plus the rounded turn of the
 * mouse around the pivot. Completion resumes the updates and records actions that restore the end
 * and start angles; an abort restores the start angle.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using CommonLightweightUtils.Dispose;
using CommonLightweightUtils.Extensions;
using CommonLightweightUtils.Memento;
using UndoRedo.Contracts;
using UndoRedo.Core.Actions;
using UndoRedo.Core.Additional;
using UndoRedo.Core.Extensions;
using BriroNo.Properties;
using VevaInterfaces;
using VevaInterfaces.Services;
using MileDex.DalbelixMath;
using MileDex.WPF;
using VevaViewModels.Base;
using VevaViewModels.Domain;
using VevaViewModels.VisualLayers.Support;

namespace BriroNo.Adorners.UndoRedo
{
    public class UndoCapableFieldRotateThumbExtension : ExtensionBase, IOriginator<RotateThumbMemento>, IUndoCapableExtension
    {
        private readonly IUndoService _undoService;
        /// <summary>
        /// Shared by all instances and loaded on first use through RotateCursor.
        /// </summary>
        private static Cursor _rotateCursor;
        /// <summary>
        /// Pivot in viewport and project coordinates, both set at drag start.
        /// </summary>
        protected Point CenterPointView;
        protected Point CenterPointProj;
        /// <summary>
        /// Mouse position minus the pivot at drag start; every later turn is measured against this
        /// vector.
        /// </summary>
        private Vector _startVector;
        private readonly IDisposable _subscription;
        private readonly MasterFieldViewModel _masterField;
        private readonly IMapService _mapService;
        /// <summary>
        /// Angle at drag start; each change adds to it, and undo returns to it.
        /// </summary>
        private double _initialAngle;
        private RotateThumbMemento _initialMemento;

        private static Cursor RotateCursor
        {
            get
            {
                if (_rotateCursor == null)
                {
                    var stream = Application.GetResourceStream(new Uri("/BriroNo;component/Resources/Cursors/RotateCursor.cur", UriKind.Relative));
                    // If no resource stream comes back, the getter throws rather than caching a
                    // null cursor.
                    if (stream == null)
                    {
                        throw new InvalidOperationException();
                    }
                    _rotateCursor = new Cursor(stream.Stream);
                }
                return _rotateCursor;
            }
        }

        public UndoCapableFieldRotateThumbExtension(IExtensible extendedItem, IUndoService undoService) : base(extendedItem)
        {
            // The cast throws for any item that is not a MasterFieldViewModel.
            _masterField = (MasterFieldViewModel)extendedItem;
            _undoService = undoService;
            _mapService = _masterField.MapService;

            var propertyChanged = Observable.FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                h => extendedItem.PropertyChanged += h,
                h => extendedItem.PropertyChanged -= h);

            var notificationSubscription = propertyChanged
                .Where(x => x.EventArgs.PropertyName.In("IsLocked", "IsVisible"))
                .Subscribe(x =>
                {
                    UpdatePresenterVisibility();
                });

            // Adds the thumb and returns a handle that unhooks the drag events.
            var initSubscription = Initialize();

            // Both subscriptions are held as one disposable and released together in OnRemove.
            _subscription = new CompositeDisposable(notificationSubscription, initSubscription);
        }

        private IDisposable Initialize()
        {
            var thumb = new RotateThumb { Cursor = RotateCursor };

            // The thumb goes at the midpoint of the edge from corner 0 to corner 1, so the contour
            // needs at least two corners, and CalculateThumbOffset then pushes it outward.
            var rotatePlacement = new RelativePlacement(HorizontalAlignment.Center, VerticalAlignment.Center, () =>
            {
                var contour = _masterField.Contour;
                var centerCoordinate = contour.GetCenterPoint();
                var centerPointThumbCoordinate = _mapService.ProjectToViewport(centerCoordinate);
                var deltaCenterProjCoordinate = _mapService.ProjectToViewport(contour.First());
                var secondPointCoordinate = _mapService.ProjectToViewport(contour.Skip(1).First());
                var delta = (secondPointCoordinate - deltaCenterProjCoordinate) / 2;

                var rotateInitPoint = deltaCenterProjCoordinate + delta;
                return CalculateThumbOffset(_masterField, _mapService.Heading, centerPointThumbCoordinate, rotateInitPoint);
            })
            { WidthRelativeToContentWidth = 1 };

            AdornerPresenter.SetPlacement(thumb, rotatePlacement);
            Presenter.AddChild(thumb);

            var drag = new DragListener<RotateThumb>(thumb);
            drag.Started += OnDragRotateStarted;
            drag.Changed += OnDragRotateChanged;
            drag.Aborted += OnDragAborted;
            drag.Completed += OnDragRotateCompleted;

            return new DisposeHandle(() =>
            {
                drag.Started -= OnDragRotateStarted;
                drag.Changed -= OnDragRotateChanged;
                drag.Aborted -= OnDragAborted;
                drag.Completed -= OnDragRotateCompleted;
            });
        }

        protected virtual void OnDragRotateStarted(DragListener<RotateThumb> drag)
        {
            // The pivot is the field model's project location, converted to viewport pixels so
            // mouse angles can be measured around it.
            CenterPointProj = new Point(_masterField.FieldModel.LocationInProject.X, _masterField.FieldModel.LocationInProject.Y);
            CenterPointView = _mapService.ProjectToViewport(CenterPointProj);

            var currentMousePos = _mapService.GetMousePosition();
            _startVector = Point.Subtract(currentMousePos, CenterPointView);
            _initialAngle = _masterField.Angle;
            _initialMemento = GetMemento();
            // Map layer updates for this field are paused during the drag. They resume when the
            // drag completes or is aborted.
            _masterField.ProjectViewModel.SuspendMapDataLayerUpdates(true, LayerType.MasterFields, _masterField);
        }

        protected virtual void OnDragRotateChanged(DragListener<RotateThumb> drag)
        {
            // The turn is always measured from the fixed start vector, so the result is a total
            // since drag start and not a step. For example, start vector (10,0) and current vector
            // (0,10) give 90, and a start angle of 30 becomes 120.
            var newAngle = CalculateDeltaRotationAngle();

            _masterField.Angle = newAngle + _initialAngle;

            UpdateAccordingElementAdorner();
        }

        protected void OnDragRotateCompleted(DragListener<RotateThumb> drag)
        {
            if (_initialMemento == null)
            {
                return;
            }

            var newAngle = _masterField.Angle;

            var firstDeltaMemento = new RotateThumbMemento(_initialAngle, CenterPointProj);
            var lastDeltaMemento = new RotateThumbMemento(newAngle, CenterPointProj);

            var mf = ExtendedItem as MasterFieldViewModel;
            // Updates resume before the no-turn check, so a plain click also resumes them.
            mf?.ProjectViewModel.SuspendMapDataLayerUpdates(false, LayerType.MasterFields, mf);

            // A click on the handle without turning records no step.
            if (newAngle.Equals(_initialAngle))
            {
                _initialMemento = null;
                return;
            }

            var actionDescription = Resources.RotateElement;

            // The action runs inside an auto transaction labelled with the rotate description and
            // tagged with this extension as the affected element.
            using (var autotransaction = _undoService.StartAutoTransaction(actionDescription, new UndoAffectedElementDecorator<IOriginator<RotateThumbMemento>>(this)))
            {
   

                // Do and undo set the end or start angle and then refresh the field's adorners so
                // the thumb follows.
                var action = new UndoableDeploymentAction<IOriginator<RotateThumbMemento>>("Undoable rotating element",
                    this,
                    doOnceCtx => { },
                    doAction =>
                    {
                        doAction.RestoreFromMemento(lastDeltaMemento);
                        UpdateAccordingElementAdorner();
                    },
                    undoAction =>
                    {
                        undoAction.RestoreFromMemento(firstDeltaMemento);
                        UpdateAccordingElementAdorner();
                    },
                    finalizationAction => { });


                _undoService.ExecuteCommitted(action, autotransaction);
            }
            // Cleared so a later Completed or Aborted event without a new start does nothing.
            _initialMemento = null;

        }

        protected void OnDragAborted(DragListener<RotateThumb> drag)
        {
            if (_initialMemento == null)
            {
                return;
            }

            // The field goes back to its angle from drag start, so nothing is left to undo.
            RestoreFromMemento(_initialMemento);
            _masterField.ProjectViewModel.SuspendMapDataLayerUpdates(false, LayerType.MasterFields, _masterField);
            UpdateAccordingElementAdorner();
            _initialMemento = null;
        }

        protected void UpdateAccordingElementAdorner()
        {
            // Refreshes this field's adorners so the thumb moves with the new angle.
            _mapService.UpdateAdornersForElement(ExtendedItem, true);
        }

        /// <summary>
        /// The handle is hidden while the field is locked; otherwise the base rule applies.
        /// </summary>
        internal override Visibility CalculateVisibility()
        {
            if (ExtendedItem.IsLocked)
            {
                return Visibility.Collapsed;
            }

            return base.CalculateVisibility();
        }

        protected double CalculateDeltaRotationAngle()
        {
            var currentMousePos = _mapService.GetMousePosition();
            var endVector = Point.Subtract(currentMousePos, CenterPointView);

            var angle = Vector.AngleBetween(_startVector, endVector);

            // The turn is rounded to whole degrees, so 44.6 becomes 45.
            return Math.Round(angle, 0);
        }

        /// <summary>
        /// Rotates by minus the field angle, and by the map heading too when the field is not
        /// aligned, then lengthens the vector by 14 pixels so the thumb sits outside the edge. For
        /// example, a rotated vector (30,40) becomes (38.4,51.2).
        /// </summary>
        private static Vector CalculateThumbOffset(IExtensible adornedExtensible, double mapAngle, Point viewportCenterPoint, Point viewPortThumbCoordinate)
        {
            var difference = viewPortThumbCoordinate - viewportCenterPoint;
            var angle = (adornedExtensible.IsAligned ? -adornedExtensible.Angle : -adornedExtensible.Angle - mapAngle) * MathUtils.DegToRad;

            var cos = Math.Cos(angle);
            var sin = Math.Sin(angle);

            var newX = (cos * difference.X) - (sin * difference.Y);
            var newY = (sin * difference.X) + (cos * difference.Y);

            var resultVector = new Vector(newX, newY);

            var normalized = resultVector.Copy();
            normalized.Normalize();

            var rotThumbOffset = normalized * 14;

            return resultVector + rotThumbOffset;
        }

        public RotateThumbMemento GetMemento()
        {
            // The memento also carries the pivot, but RestoreFromMemento uses only the angle.
            return new RotateThumbMemento(_masterField.Angle, CenterPointProj);
        }

        public void RestoreFromMemento(RotateThumbMemento memento)
        {
            _masterField.Angle = memento.Angle;
        }

        public override void OnRemove()
        {
            // Both the event subscriptions and the drag handlers are released before the base
            // removal.
            _subscription.Dispose();
            base.OnRemove();
        }
    }
}
