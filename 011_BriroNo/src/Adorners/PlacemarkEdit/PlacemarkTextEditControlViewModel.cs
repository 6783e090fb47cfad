/*
 * Holds the placemark editor's text and visibility, and exposes discard and commit commands that
 * run the actions given to the constructor.
 */
using System;
using MileDex;
using MileDex.WPF.Commanding;

namespace BriroNo.Adorners.PlacemarkEdit
{
    public class PlacemarkTextEditControlViewModel : BindableBase
    {
        private string _placemarkText;
        private bool _isVisible;

        public DelegateCommand DiscardChangesCommand { get; }

        public DelegateCommand CommitChangesCommand { get; }

        public string PlacemarkText
        {
            get => _placemarkText;
            // Raises a change only for PlacemarkTextLength, so a length binding updates while the
            // text is typed.
            set
            {
                _placemarkText = value;
                RaisePropertyChanged(nameof(PlacemarkTextLength));
            }
        }

        /// <summary>
        /// Zero when the text is null.
        /// </summary>
        public int PlacemarkTextLength => _placemarkText?.Length ?? 0;

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public PlacemarkTextEditControlViewModel(Action onDiscardChangesAction, Action onCommitChangesAction)
        {
            _isVisible = false;

            this.DiscardChangesCommand = new DelegateCommand(onDiscardChangesAction);
            this.CommitChangesCommand = new DelegateCommand(onCommitChangesAction);
        }

        /// <summary>
        /// Loads the text without the setter, raises both text properties, then shows the editor.
        /// </summary>
        public void InitAndShow(string placemarkText)
        {
            _placemarkText = placemarkText;
            RaisePropertyChanged(nameof(PlacemarkText), nameof(PlacemarkTextLength));
            this.IsVisible = true;
        }
    }
}
