/*
 * Code-behind for a report view that, once the view raises Loaded, fits the section control to its
 * content, scales the view model's boreholes when no maximum amplitude is set, and hands the
 * section control's resize and zoom commands to the view model. The Loaded subscription is made in
 * the constructor and ends when Dispose is called.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using BriroNo.Section;
using VevaViewModels.Domain.BoreholeCurve;
using VevaViewModels.Views;

namespace BriroNo.BoreholeCurve
{
    public partial class BoreholeCurveReportView : IDisposable
    {
        private readonly IDisposable _disposeHandle;

        #region Construction

        public BoreholeCurveReportView()
        {
            InitializeComponent();
            _disposeHandle = HookupEvents();
        }

        #endregion

        public void Dispose()
        {
            _disposeHandle.Dispose();
        }

        private IDisposable HookupEvents()
        {
            return Observable
                .FromEventPattern<RoutedEventHandler, RoutedEventArgs>(h => Loaded += h, h => Loaded -= h)
                .Subscribe(args => BoreholeCurvePaneLoaded());
        }

        private void BoreholeCurvePaneLoaded()
        {
            // Any other DataContext leaves the view as it is, and nothing runs again if the
            // DataContext changes later, because only Loaded calls this method.
            if (DataContext is not BoreholeCurveReportViewModel boreholeCurveReport)
                return;
            SectionControl.ZoomToFit();
            if (!boreholeCurveReport.MaximumAmplitudeDefined)
                boreholeCurveReport.ScaleToFitBoreholes();

            boreholeCurveReport.SectionCommandsViewModel = new SectionCommandsViewModel(
                SectionControl.IncreaseSectionWidthCommand,
                SectionControl.DecreaseSectionWidthCommand,
                SectionControl.IncreaseSectionLengthCommand,
                SectionControl.DecreaseSectionLengthCommand,
                SectionControl.ZoomToFitSectionsCommand,
                SectionControl.ZoomToVerticalSelectionCommand,
                SectionControl.ZoomToSelectedAreaCommand);
        }
    }
}
