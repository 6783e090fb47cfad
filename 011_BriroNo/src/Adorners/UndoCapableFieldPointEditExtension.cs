/*
 * Puts plus and minus buttons on a master field's outline so the user can add a corner on an edge
 * or remove a corner, and records each change as one undo step. The constructor attaches an
 * adorner presenter to the map and builds one plus button per edge. It builds minus buttons only
 * when the outline has more than three corners. Each button's corner index is kept in a dictionary
 * that the click handlers read. Button positions are computed at layout time from the current
 * contour and map projection, rotated by the field angle and, unless the field is aligned, by the
 * map heading. Dispose removes the presenter, ends the property subscription and unhooks the click
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using CommonLightweightUtils.Dispose;
using CommonLightweightUtils.Extensions;
using MileDex.DalbelixMath;
using CommonLightweightUtils.Memento;
using UndoRedo.Contracts;
using UndoRedo.Core.Actions;
using UndoRedo.Core.Extensions;
using BriroNo.Properties;
using VevaInterfaces;
using VevaInterfaces.Services;
using MileDex.WPF;
using VevaViewModels.Base;
using VevaViewModels.Domain;

namespace BriroNo.Adorners
{
    public class UndoCapableFieldPointEditExtension : IUndoCapableExtension, IOriginator<ResizeFieldMemento>, IDisposable
    {
        private readonly IUndoService _undoService;
        private readonly MasterFieldViewModel _masterFieldViewModel;
        private readonly IMapService _mapService;
        private readonly IDisposable _notificationSubscription;
        /// <summary>
        /// Maps each plus button to the index of the corner that starts its edge; the click handler
        /// inserts the new corner right after that index.
        /// </summary>
        private readonly Dictionary<PlusButton, int> _addButtons = new Dictionary<PlusButton, int>();
        /// <summary>
        /// Maps each minus button to the index of the corner it removes.
        /// </summary>
        private readonly Dictionary<MinusButton, int> _removeButtons = new Dictionary<MinusButton, int>();
        private readonly AdornerPresenter _adornerPresenter;
        private readonly IDisposable _thumbsDisposable;
        /// <summary>
        /// Contour snapshot taken in OnDragStarted; null while no drag is active, which makes
        /// OnDragCompleted record nothing.
        /// </summary>
        private ResizeFieldMemento _initialMemento;

        public UndoCapableFieldPointEditExtension(IExtensible extendedItem, IUndoService undoService)
        {
            _undoService = undoService ?? throw new ArgumentNullException(nameof(undoService));

            // A null item passes the cast and then hits the null check, so it gives
            // ArgumentNullException; a non-null item of another type makes the cast throw instead.
            _masterFieldViewModel = (MasterFieldViewModel)extendedItem ?? throw new ArgumentNullException(nameof(extendedItem));
            _mapService = _masterFieldViewModel.MapService ?? throw new ArgumentNullException(nameof(MasterFieldViewModel.MapService));

            _adornerPresenter = new AdornerPresenter(_masterFieldViewModel);
            // If the map has no adorner collection, the presenter is still built and filled with
            // buttons but is not added to the map.
            _mapService.Adorners?.Add(_adornerPresenter);

            _thumbsDisposable = CreateFieldPointEditThumbs();

            var propertyChanged = Observable.FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                h => extendedItem.PropertyChanged += h,
                h => extendedItem.PropertyChanged -= h);

            // Only IsLocked and IsVisible changes re-evaluate visibility; all other property
            // changes are filtered out.
            _notificationSubscription = propertyChanged
                .Where(x => x.EventArgs.PropertyName.In("IsLocked", "IsVisible"))
                .Subscribe(x =>
                {
                    UpdatePresenterVisibility();
                })
                .ToDisposeHandle();

            // The subscription fires only on later changes, so the starting visibility is set here
            // once.
            UpdatePresenterVisibility();
            RefreshElementPresenter();
        }

        /// <summary>
        /// The presenter is taken off the map and told it was removed before the subscription and
        /// button handlers are released.
        /// </summary>
        public void Dispose()
        {
            _mapService.Adorners?.Remove(_adornerPresenter);
            _adornerPresenter.OnRemoved();

            _notificationSubscription.Dispose();
            _thumbsDisposable.Dispose();
        }

        /// <summary>
        /// Removing the extension tears it down the same way as disposing it.
        /// </summary>
        public void OnRemove()
        {
            Dispose();
        }

        internal void UpdatePresenterVisibility()
        {
            _adornerPresenter.Visibility = CalculateVisibility();
        }

        /// <summary>
        /// Only the field's IsVisible flag decides the result.
        /// </summary>
        internal Visibility CalculateVisibility()
        {
            if (!_masterFieldViewModel.IsVisible)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }


        private IDisposable CreateFieldPointEditThumbs()
        {
            var result = new CompositeDisposable();
            result.Add(CreateFieldPointAddControls());

            // With exactly three corners no minus buttons are built, so a removal can never leave
            // fewer than three. For example, 4 corners give 4 minus buttons; removing one leaves
            // 3, and the rebuild then creates none.
            var allFieldPointsRemovable = _masterFieldViewModel.Contour.Points.Count > 3;
            if (allFieldPointsRemovable)
            {
                result.Add(CreateRemoveFieldPointThumbs());
            }

            return result;
        }

        private IDisposable CreateFieldPointAddControls()
        {
            var result = new CompositeDisposable();

            // One plus button per corner, each for the edge from that corner to the next,
            // including the closing edge from the last corner back to the first.
            for (var index = 0; index < _masterFieldViewModel.Contour.Points.Count; index++)
            {
                // The index is passed by value, so each button keeps its own index even though the
                // loop variable is shared; the provider reads Contour again at every layout.
                var disposable = CreateFieldPointAddControl(() => _masterFieldViewModel.Contour, index);
                result.Add(disposable);
            }

            return result;
        }

        private IDisposable CreateFieldPointAddControl(Func<IPolygon> contourProvider, int pointIndex)
        {
            // The 14 pixel button size matches the 14 pixel inset used for the minus buttons.
            var addFieldPointButton = new PlusButton { Width = 14, Height = 14 };
            addFieldPointButton.Click += AddPointToField;

            // The handle only unhooks Click; the button itself stays a child of the presenter.
            var handle = new DisposeHandle(() =>
            {
                addFieldPointButton.Click -= AddPointToField;
            });

            var addPointPlacement = new RelativePlacement(HorizontalAlignment.Center, VerticalAlignment.Center, () =>
            {
                var contour = contourProvider();
                var centerCoordinate = contour.GetCenterPoint();
                var centerPointThumbCoordinate = _mapService.ProjectToViewport(centerCoordinate);
                Point fieldPointViewCoordinate = _mapService.ProjectToViewport(contour[pointIndex]);
                // The last corner wraps to corner 0. For example, with 5 corners, index 4 pairs
                // with 0 and index 2 pairs with 3.
                var nextIndex = contour.Count - 1 > pointIndex ? pointIndex + 1 : 0;
                var nextFieldPointViewCoordinate = _mapService.ProjectToViewport(contour[nextIndex]);

                // Half the edge vector, so the button sits at the edge midpoint. For example,
                // corners at (0,0) and (20,10) give delta (10,5) and a button at (10,5).
                var delta = (nextFieldPointViewCoordinate - fieldPointViewCoordinate) / 2;

                var centerPointCoordinate = fieldPointViewCoordinate + delta;
                // The placement is returned as an offset from the field's center point, not as an
                // absolute viewport position.
                return CalculateControlOffset(_masterFieldViewModel, _mapService.Heading, centerPointThumbCoordinate, centerPointCoordinate);
            });

            AdornerPresenter.SetPlacement(addFieldPointButton, addPointPlacement);
            _adornerPresenter.AddChild(addFieldPointButton);

            _addButtons.Add(addFieldPointButton, pointIndex);
            return handle;
        }

        private void AddPointToField(object sender, RoutedEventArgs e)
        {
            var addButton = (PlusButton)sender;
            var mousePosition = _mapService.GetMousePosition();
            var mapCoordinate = _mapService.ViewportToProject(mousePosition);

            // The button sits on the edge from its corner to the next one, so the new corner goes
            // in after its corner, at the mouse position rather than at the midpoint.
            var fieldPointIndex = _addButtons[addButton] + 1;

            // The before snapshot is taken ahead of the insert, so undo restores the old corner
            // list.
            var before = GetMemento();
            _masterFieldViewModel.InsertPointAt(fieldPointIndex, mapCoordinate);
            RecordCornerStep(before);
        }

        /// <summary>
        /// Adding or removing a corner is one undo step. It, its undo and its redo rebuild the
        /// extensions, so the buttons and index maps are recreated for the new corner count and
        /// the 3-corner minimum is checked again.
        /// </summary>
        private void RecordCornerStep(ResizeFieldMemento before)
        {
            var actionDescription = Resources.ResizeField.ShortenFormat(_masterFieldViewModel.FieldName, 40);
            this.RecordOutlineStep(before, actionDescription, _undoService, _masterFieldViewModel.ReapplyExtensionServer);
        }

        private IDisposable CreateRemoveFieldPointThumbs()
        {
            var result = new CompositeDisposable();
            for (var index = 0; index < _masterFieldViewModel.Contour.Points.Count; index++)
            {
                var disposable = CreateRemoveFieldPointControl(() => _masterFieldViewModel.Contour, index);
                result.Add(disposable);
            }

            return result;
        }

        private IDisposable CreateRemoveFieldPointControl(Func<IPolygon> contourProvider, int pointIndex)
        {
            // Same button setup as the plus control, but the click removes the corner this button
            // belongs to.
            var removeFieldPointButton = new MinusButton { Width = 14, Height = 14 };

            removeFieldPointButton.Click += RemovePointFromField;

            var handle = new DisposeHandle(() =>
            {
                removeFieldPointButton.Click -= RemovePointFromField;
            });

            var removePointPlacement = new RelativePlacement(HorizontalAlignment.Center, VerticalAlignment.Center, () =>
            {
                var contour = contourProvider();
                var centerCoordinate = contour.GetCenterPoint();
                var centerPointThumbCoordinate = _mapService.ProjectToViewport(centerCoordinate);
                var fieldPointViewCoordinate = _mapService.ProjectToViewport(contour[pointIndex]);

                // Center plus this delta is the corner itself, so the corner position is what gets
                // passed on. CalculateMinusControlOffset then pulls it 14 pixels back toward the
                // center, so a corner 100 pixels right of the center gives an offset of 86 pixels.
                var delta = fieldPointViewCoordinate - centerPointThumbCoordinate;

                return CalculateMinusControlOffset(_masterFieldViewModel, _mapService.Heading, centerPointThumbCoordinate, centerPointThumbCoordinate + delta);
            });

            AdornerPresenter.SetPlacement(removeFieldPointButton, removePointPlacement);
            _adornerPresenter.AddChild(removeFieldPointButton);

            _removeButtons.Add(removeFieldPointButton, pointIndex);
            return handle;
        }

        private void RemovePointFromField(object sender, RoutedEventArgs e)
        {
            var removeButton = (MinusButton)sender;
            // The index was fixed when the button was built; it still matches because every corner
            // step rebuilds the buttons.
            var pointIndex = _removeButtons[removeButton];

            var before = GetMemento();
            _masterFieldViewModel.RemovePointAt(pointIndex);
            RecordCornerStep(before);
        }

        /// <summary>
        /// Turns the viewport vector from center to target by minus the field angle, and also minus
        /// the map heading when the field is not aligned, with degrees converted to radians. For
        /// example, an aligned field at 90 degrees turns (10,0) into (0,-10).
        /// </summary>
        private static Vector CalculateControlOffset(IExtensible adornedExtensible, double mapAngle, Point viewportCenterPoint, Point viewPortThumbCoordinate)
        {
            var difference = viewPortThumbCoordinate - viewportCenterPoint;
            var angle = (adornedExtensible.IsAligned ? -adornedExtensible.Angle : -adornedExtensible.Angle - mapAngle) * MathUtils.DegToRad;

            var cos = Math.Cos(angle);
            var sin = Math.Sin(angle);

            var newX = (cos * difference.X) - (sin * difference.Y);
            var newY = (sin * difference.X) + (cos * difference.Y);

            return new Vector(newX, newY);
        }

        /// <summary>
        /// Uses the same rotation, then shortens the vector by 14 pixels along its own direction so
        /// the minus button sits just inside its corner.
        /// </summary>
        private static Vector CalculateMinusControlOffset(IExtensible adornedExtensible, double mapAngle, Point viewportCenterPoint, Point viewPortThumbCoordinate)
        {
            var difference = viewPortThumbCoordinate - viewportCenterPoint;
            var angle = (adornedExtensible.IsAligned ? -adornedExtensible.Angle : -adornedExtensible.Angle - mapAngle) * MathUtils.DegToRad;

            var cos = Math.Cos(angle);
            var sin = Math.Sin(angle);

            var newX = (cos * difference.X) - (sin * difference.Y);
            var newY = (sin * difference.X) + (cos * difference.Y);

            var rotatedVector = new Vector(newX, newY);

            var normalized = rotatedVector.Copy();
            normalized.Normalize();

            return rotatedVector - normalized * 14;
        }

        /// <summary>
        /// Snapshots the contour so the drag can be undone back to its starting shape.
        /// </summary>
        protected void OnDragStarted(DragListener<ResizeThumb> drag)
        {
            _initialMemento = GetMemento();
        }

        private void OnDragAborted(DragListener<ResizeThumb> drag)
        {
            _initialMemento = null;
        }

        /// <summary>
        /// Records the drag as one undo action: do restores the end snapshot and undo restores the
        /// start snapshot, and each is followed by a re-layout.
        /// </summary>
        protected void OnDragCompleted(DragListener<ResizeThumb> drag)
        {
            if (_initialMemento == null)
            {
                return;
            }

            var firstDeltaMemento = _initialMemento;
            var lastMemento = GetMemento();

            var actionDescription = Resources.ResizeField.ShortenFormat(_masterFieldViewModel.FieldName, 40);

            var action = UndoableActionBuilderFactory
                .CreateUndoableActionBuilder(this,
                    doAction => doAction.RestoreFromMemento(lastMemento),
                    undoContext => undoContext.RestoreFromMemento(firstDeltaMemento),
                    finalizationContext => { })
                .WithDescription(actionDescription)
                .WithPostDoAction(_ =>
                {
                    RefreshElementPresenter();
                })
                .WithPostUndoAction(_ =>
                {
                    RefreshElementPresenter();
                })
                .Build();

            action.ExecuteOn(_undoService);

            // Cleared so that a later Completed event without a new start records nothing.
            _initialMemento = null;
        }

        /// <summary>
        /// Invalidating arrange and measure makes the placement callbacks run again against the
        /// current contour.
        /// </summary>
        protected void RefreshElementPresenter()
        {
            _adornerPresenter.InvalidateArrange();
            _adornerPresenter.InvalidateMeasure();
        }

        public ResizeFieldMemento GetMemento()
        {
            // ToArray gives the memento its own array, so later changes to the contour list do not
            // alter the stored corners.
            return new ResizeFieldMemento(_masterFieldViewModel.Contour.Points.Copy().ToArray());
        }

        public void RestoreFromMemento(ResizeFieldMemento memento)
        {
            // Replaces the whole contour with the stored corners.
            _masterFieldViewModel.ModifyContour(memento.Corners);
        }
    }
}
