// Plain stand-in for the section chart, which the first commit does not hold: it keeps the
// horizontal (width) and vertical (length) scale that the section commands change and applies it
// to its content.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MileDex.WPF.Commanding;

namespace BriroNo.Section
{
    public class SectionControl : ContentControl
    {
        private const double ScaleStep = 1.25;
        private readonly ScaleTransform _scale = new ScaleTransform();

        public SectionControl()
        {
            LayoutTransform = _scale;
            IncreaseSectionWidthCommand = new DelegateCommand(() => _scale.ScaleX *= ScaleStep);
            DecreaseSectionWidthCommand = new DelegateCommand(() => _scale.ScaleX /= ScaleStep);
            IncreaseSectionLengthCommand = new DelegateCommand(() => _scale.ScaleY *= ScaleStep);
            DecreaseSectionLengthCommand = new DelegateCommand(() => _scale.ScaleY /= ScaleStep);
            ZoomToFitSectionsCommand = new DelegateCommand(ZoomToFit);
            ZoomToVerticalSelectionCommand = new DelegateCommand(() => ZoomTo(SelectedArea, false));
            ZoomToSelectedAreaCommand = new DelegateCommand(() => ZoomTo(SelectedArea, true));
        }

        /// <summary>
        /// The selected part of the section, in the content's coordinates, if any.
        /// </summary>
        public Rect? SelectedArea { get; set; }

        public ICommand IncreaseSectionWidthCommand { get; }
        public ICommand DecreaseSectionWidthCommand { get; }
        public ICommand IncreaseSectionLengthCommand { get; }
        public ICommand DecreaseSectionLengthCommand { get; }
        public ICommand ZoomToFitSectionsCommand { get; }
        public ICommand ZoomToVerticalSelectionCommand { get; }
        public ICommand ZoomToSelectedAreaCommand { get; }

        /// <summary>
        /// Scales the whole content to the control's size.
        /// </summary>
        public void ZoomToFit()
        {
            if (Content is UIElement content)
            {
                content.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                ZoomTo(new Rect(content.DesiredSize), true);
            }
        }

        private void ZoomTo(Rect? area, bool horizontally)
        {
            if (area is not Rect rect || rect.Width <= 0 || rect.Height <= 0 || ActualWidth <= 0 || ActualHeight <= 0)
                return;
            // The layout transform is this control's own, so its actual size is the size on
            // screen divided by the scale in use.
            if (horizontally)
                _scale.ScaleX = ActualWidth * _scale.ScaleX / rect.Width;
            _scale.ScaleY = ActualHeight * _scale.ScaleY / rect.Height;
        }
    }
}
