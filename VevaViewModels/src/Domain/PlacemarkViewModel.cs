using System.Windows;
using UndoRedo.Contracts;
using VevaInterfaces.Services;
using VevaViewModels.Base;

namespace VevaViewModels.Domain
{
    /// <summary>
    /// A placemark on the map: a labelled point whose text can be edited and undone.
    /// </summary>
    public class PlacemarkViewModel : ExtensibleViewModel, IUndoAffectedElement
    {
        private string _text;
        private Point _textLocation;
        private Size _textRectSize;

        public PlacemarkViewModel(IMapService mapService) : base(mapService)
        {
        }

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public Point TextLocation
        {
            get => _textLocation;
            set => SetProperty(ref _textLocation, value);
        }

        /// <summary>
        /// Size of the label's text on screen, set by the view that measures it.
        /// </summary>
        public Size TextRectSize
        {
            get => _textRectSize;
            set => SetProperty(ref _textRectSize, value);
        }
    }
}
