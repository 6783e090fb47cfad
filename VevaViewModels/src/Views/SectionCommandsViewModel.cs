using System.Windows.Input;

namespace VevaViewModels.Views
{
    /// <summary>
    /// The commands of a section view, handed to the view models that show them in menus.
    /// </summary>
    public class SectionCommandsViewModel
    {
        public SectionCommandsViewModel(ICommand increaseSectionWidthCommand, ICommand decreaseSectionWidthCommand,
            ICommand increaseSectionLengthCommand, ICommand decreaseSectionLengthCommand,
            ICommand zoomToFitSectionsCommand, ICommand zoomToVerticalSelectionCommand, ICommand zoomToSelectedAreaCommand)
        {
            IncreaseSectionWidthCommand = increaseSectionWidthCommand;
            DecreaseSectionWidthCommand = decreaseSectionWidthCommand;
            IncreaseSectionLengthCommand = increaseSectionLengthCommand;
            DecreaseSectionLengthCommand = decreaseSectionLengthCommand;
            ZoomToFitSectionsCommand = zoomToFitSectionsCommand;
            ZoomToVerticalSelectionCommand = zoomToVerticalSelectionCommand;
            ZoomToSelectedAreaCommand = zoomToSelectedAreaCommand;
        }

        public ICommand IncreaseSectionWidthCommand { get; }
        public ICommand DecreaseSectionWidthCommand { get; }
        public ICommand IncreaseSectionLengthCommand { get; }
        public ICommand DecreaseSectionLengthCommand { get; }
        public ICommand ZoomToFitSectionsCommand { get; }
        public ICommand ZoomToVerticalSelectionCommand { get; }
        public ICommand ZoomToSelectedAreaCommand { get; }
    }
}
