using System;
using System.Collections.Generic;
using System.Linq;
using MileDex;
using VevaViewModels.Views;

namespace VevaViewModels.Domain.BoreholeCurve
{
    /// <summary>
    /// A report of borehole curves drawn along a section; the curves' amplitudes are scaled to the
    /// user's maximum amplitude or, without one, to the largest measured value.
    /// </summary>
    public class BoreholeCurveReportViewModel : BindableBase
    {
        private double? _maximumAmplitude;
        private double _amplitudeScale = 1;
        private SectionCommandsViewModel _sectionCommandsViewModel;

        /// <summary>
        /// The measured values of the borehole curves.
        /// </summary>
        public IList<double> CurveValues { get; } = new List<double>();

        public double? MaximumAmplitude
        {
            get => _maximumAmplitude;
            set
            {
                if (SetProperty(ref _maximumAmplitude, value) && value > 0)
                    AmplitudeScale = 1 / value.Value;
                RaisePropertyChanged(nameof(MaximumAmplitudeDefined));
            }
        }

        public bool MaximumAmplitudeDefined => MaximumAmplitude.HasValue;

        /// <summary>
        /// Factor from a measured value to the drawn amplitude.
        /// </summary>
        public double AmplitudeScale
        {
            get => _amplitudeScale;
            private set => SetProperty(ref _amplitudeScale, value);
        }

        public SectionCommandsViewModel SectionCommandsViewModel
        {
            get => _sectionCommandsViewModel;
            set => SetProperty(ref _sectionCommandsViewModel, value);
        }

        /// <summary>
        /// Scales the curves so the largest measured value reaches the full amplitude.
        /// </summary>
        public void ScaleToFitBoreholes()
        {
            var largest = CurveValues.Select(Math.Abs).DefaultIfEmpty(0).Max();
            AmplitudeScale = largest > 0 ? 1 / largest : 1;
        }
    }
}
