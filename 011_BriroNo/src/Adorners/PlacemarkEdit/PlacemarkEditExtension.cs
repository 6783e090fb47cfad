/*
 * Attaches in-place text editing to a placemark.
 */
using UndoRedo.Contracts;
using VevaInterfaces;
using VevaViewModels.Domain;

namespace BriroNo.Adorners.PlacemarkEdit
{
    public sealed class PlacemarkEditExtension : ExtensionBase, IUndoCapableExtension
    {
        public PlacemarkEditExtension(PlacemarkViewModel placemarkViewModel, IUndoService undoService)
            : base(placemarkViewModel, CreatePlacemarkEditAdornerPresenter(placemarkViewModel, undoService))
        {
        }

        /// <summary>
        /// The controller adds its handle and editor to the presenter before the base class
        /// receives it, so the presenter passed on is already filled.
        /// </summary>
        private static PlacemarkEditAdornerPresenter CreatePlacemarkEditAdornerPresenter(PlacemarkViewModel pvm, IUndoService undoService)
        {
            var controller = new PlacemarkEditThumbController(pvm, undoService);
            var presenter = new PlacemarkEditAdornerPresenter(pvm);
            controller.ActivateAdorner(presenter);
            return presenter;
        }
    }
}
