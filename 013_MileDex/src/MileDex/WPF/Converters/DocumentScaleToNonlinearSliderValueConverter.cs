using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace MileDex.WPF.Converters
{
    [ValueConversion(typeof(double), typeof(double))]
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public class DocumentScaleToNonlinearSliderValueConverter : MarkupExtension, IValueConverter
    {
        #region Properties

        public double MinValue { private get; set; }

        public double MaxValue { private get; set; }

        public double CenterValue { private get; set; }

        #endregion


        #region Public Methods

        /// <summary>
        /// Maps a scale onto a slider with two linear pieces so CenterValue sits in the middle of
        /// the track. For example, with Min 0.1, Max 4 and Center 1: center = 2.05, range = 1.95,
        /// and a scale of 1 maps to 2.05.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var document2Slider = (double) value;

            double center = (MinValue + MaxValue)/2;
            double range = MaxValue - center;

            double result;
            // Below CenterValue the piece starts at MinValue rather than at a shifted origin. It
            // reaches the midpoint only when MinValue is zero.
            if (document2Slider < CenterValue)
            {
                result = MinValue + ((document2Slider - MinValue)/(CenterValue - MinValue))*range;
            }
            else
            {
                result = center + ((document2Slider - CenterValue)/(MaxValue - CenterValue))*range;
            }

            return result;
        }

        /// <summary>
        /// Inverts the piecewise mapping: slider positions below the track midpoint map back into
        /// MinValue to CenterValue.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) // Two way case: set Value from app to slider
        {
            var document4Slider = (double) value;

            double center = (MinValue + MaxValue)/2;
            double range = MaxValue - center;

            double result;
            if (document4Slider < center)
            {
                result = MinValue + ((document4Slider - MinValue)*(CenterValue - MinValue))/range;
            }
            else
            {
                result = CenterValue + ((document4Slider - center)*(MaxValue - CenterValue))/range;
            }

            return result;
        }

        /// <inheritdoc />
        public override object ProvideValue(IServiceProvider serviceProvider) => this;

        #endregion
    }
}
