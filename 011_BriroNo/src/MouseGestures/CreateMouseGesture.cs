using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using VevaInterfaces;
using VevaInterfaces.Services;
using MileDex;
using VevaViewModels.Domain;

namespace BriroNo.MouseGestures
{
    /// <summary>
    ///     Manages a "create a new element" interaction.
    /// </summary>
    public class CreateMouseGesture : DragMouseGesture
    {
        /// <summary>
        ///     The map pane hosting the interaction.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private readonly IMapPane _map;

        /// <summary>
        ///     Manages the data of the new element.
        /// </summary>
        private readonly IEntityFactory _entityFactory;

        /// <summary>
        /// ViewModel
        /// </summary>
        private ISelectable _viewModel;

        /// <summary>
        ///     Instantiates a new interaction.
        /// </summary>
        public CreateMouseGesture(IMapPane map, IEntityFactory entityFactory)
        {
            _map = map;
            _entityFactory = entityFactory;
            // Drag-threshold distances are measured against the map.
            PositionRelativeTo = map;
        }

        /// <summary>
        ///     Starts the new element and selects it.
        /// </summary>
        protected override void OnDragStarted(MouseEventArgs e)
        {
            // The element is created only once the drag threshold is crossed, and it replaces the
            // current selection.
            _viewModel = _entityFactory.Start(e, _map);
            _map.SelectionService.SetSelectedElement(_viewModel, SelectionTypes.Replace);
        }

        protected override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);

            if (HasDragStarted)
            {
                _entityFactory.ProcessMouseMove(_viewModel, _map, e);
            }
        }

        /// <summary>
        ///     Finishes the new element; a click without dragging adds a placemark.
        /// </summary>
        protected override void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // A click without dragging never started an element, so a placemark is added at the
            // click point instead.
            if (!HasDragStarted)
            {
                var placemarkViewModel = MileDex.ServiceLocator.GetGlobalService<IInteractionService>().AddPlacemark(_map.ViewportToProject(e.GetPosition(_map))) as PlacemarkViewModel;
                if (placemarkViewModel != null)
                {
                    // Offsets the label by (1, 1) in project coordinates from the placemark's
                    // location.
                    placemarkViewModel.TextLocation = placemarkViewModel.Location + new Vector(1, 1);
                }
            }

            // Finish runs for clicks as well as drags, also when no element was started by this
            // gesture.
            _entityFactory.Finish(_viewModel, _map, e);
            base.OnMouseUp(sender, e);
        }

        /// <summary>
        /// Every create ends by switching back to the pointer tool.
        /// </summary>
        protected override void OnStopped()
        {
            var toolbox = ServiceLocator.GetGlobalService<IToolboxService>();
            toolbox.CurrentTool = toolbox.PointerTool;
            base.OnStopped();
        }
    }
}
