/*
 * Lets the user change a placemark's text in place as one undoable step. ActivateAdorner adds a
 * handle over the text and an editor above it. Clicking the handle opens the editor and an undo
 * transaction. The editor's discard command rolls the transaction back, its commit command records
 * the change, and both then hide the editor and show the handle.
 */
using System.Windows;
using System.Windows.Input;
using UndoRedo.Contracts;
using UndoRedo.Core.Actions;
using BriroNo.UserTextControl;
using VevaInterfaces;
using VevaViewModels.Domain;

namespace BriroNo.Adorners.PlacemarkEdit
{
    public class PlacemarkEditThumbController
    {
        private readonly PlacemarkViewModel _placemarkViewModel;
        private readonly IUndoService _undoService;
        private readonly PlacemarkTextEditControlViewModel _placemarkTextEditViewModel;
        /// <summary>
        /// Open from a handle click until commit or discard; null otherwise.
        /// </summary>
        private IUndoTransaction _openedTransaction;

        public PlacemarkEditThumbController(PlacemarkViewModel placemarkViewModel, IUndoService undoService)
        {
            _placemarkViewModel = placemarkViewModel;
            _undoService = undoService;

            _placemarkTextEditViewModel = new PlacemarkTextEditControlViewModel(RollbackTransaction, CommitTransaction);
        }

        private ContainerEditThumb _editThumb;
        private string _initialText;

        public void ActivateAdorner(PlacemarkEditAdornerPresenter presenter)
        {
            _editThumb = new ContainerEditThumb();
            _editThumb.MouseLeftButtonDown += ToggleTextEditInteraction;

            var rpEditThumb = new RelativePlacement(HorizontalAlignment.Center, VerticalAlignment.Center, null);
            // Offsets are recomputed before each position calculation, so the handle follows the
            // text size. Example: an 80 by 20 text area gives offsets -40 and -10.
            rpEditThumb.OnBeforeCalcPosition = () =>
            {
                rpEditThumb.XOffset = -_placemarkViewModel.TextRectSize.Width / 2;
                rpEditThumb.YOffset = -_placemarkViewModel.TextRectSize.Height / 2;
            };

            presenter.SetPlacement(_editThumb, rpEditThumb);
            presenter.AddChild(_editThumb);

            var placemarkTextEditControl = new PlacemarkTextEditControl
            {
                DataContext = _placemarkTextEditViewModel
            };

            var rpEditor = new RelativePlacement(HorizontalAlignment.Center, VerticalAlignment.Center, null);
            // Puts the editor above the text: a text height of 20 and an editor height of 30 give
            // -10 - 15 = -25.
            rpEditor.OnBeforeCalcPosition = () => { rpEditor.YOffset = -_placemarkViewModel.TextRectSize.Height / 2 - placemarkTextEditControl.ActualHeight / 2; };
            presenter.SetPlacement(placemarkTextEditControl, rpEditor);
            presenter.AddChild(placemarkTextEditControl);
        }

        /// <summary>
        /// The handle stays hidden while editing, so a second click cannot open another transaction
        /// before this one ends; marking the event handled stops further routing.
        /// </summary>
        private void ToggleTextEditInteraction(object sender, MouseButtonEventArgs e)
        {
            _placemarkTextEditViewModel.InitAndShow(_placemarkViewModel.Text);
            
            _editThumb.Visibility = Visibility.Hidden;
            _openedTransaction = _undoService.StartTransaction(nameof(PlacemarkEditThumbController) + " ActivateAdorner", _placemarkViewModel);
            _initialText = _placemarkViewModel.Text;

            e.Handled = true;
        }

        private void RollbackTransaction()
        {
            _openedTransaction?.Rollback();
            _openedTransaction = null;
            _placemarkTextEditViewModel.IsVisible = false;
            _editThumb.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Unchanged text rolls the transaction back, so nothing is recorded.
        /// </summary>
        private void CommitTransaction()
        {
            var hasChanged = _initialText != _placemarkTextEditViewModel.PlacemarkText;
            if (hasChanged)
            {
                // Both texts are copied, so do and undo keep this edit's texts after later edits.
                var initialText = _initialText;
                var newText = _placemarkTextEditViewModel.PlacemarkText;
                _openedTransaction.Execute(new UndoableUnitAction<PlacemarkViewModel>
                (
                    "Changed text from " + initialText + " to " + newText,
                    _placemarkViewModel,
                    x =>
                    {
                        x.Text = newText;
                    }, x =>
                    {
                        x.Text = initialText;
                    }));
                _placemarkViewModel.MapService.UpdateAdornersForElement(_placemarkViewModel, true);
                _openedTransaction?.Commit();
            }
            else
            {
                _openedTransaction?.Rollback();
            }

            _openedTransaction = null;
            _placemarkTextEditViewModel.IsVisible = false;
            _editThumb.Visibility = Visibility.Visible;
        }
    }
}
