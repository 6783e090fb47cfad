using System;

namespace MileDex.DalbelixMath
{

    /// <summary>
    /// Helper class for calculating axis distances and labels --
    /// Returns a min value, max value, as well as the number of ticks and their spacing for the axis
    /// given a min and max value. Can be used to estimate axes for diagrams, chart or analytical
    /// graphics. This algorithm avoids silly intervals like 3, 7, 9 etc. Rather, it uses 1, 2, 5
    /// as well as base-10 multiples of these values. Hence, none of the numbers will be strange
    /// like 5.43 but they're all reasonable values instead. 
    /// </summary>
    public sealed class AxisCalculation
    {
        private readonly string FormatString = "0";
        private readonly string FormatStringWithDigits = "0.00";

        public double Interval { get; private set; }
        public double Range { get; private set; }
        public double NiceMin { get; private set; }
        public double NiceMax { get; private set; }
        public readonly double[] Values;
        public readonly string[] Labels;
        public string NumberFormat { get; private set; }


        /// <param name="min">Minimum data value</param>
        /// <param name="max">Maximum data value</param>
        /// <param name="maxTicks">The maximum allowed number of subdivisions</param>
        public AxisCalculation(double min, double max, int maxTicks = 10) {
            // At least two ticks are needed so that maxTicks - 1, the divisor for the tick
            // interval, is never zero.
            if (maxTicks < 2){
                throw new ArgumentException("The maximum number of ticks must be > 1!");
            }
            // NiceNum takes Log10 of max - min, so a zero or negative span would give an undefined
            // exponent.
            if (max <= min){
                throw new ArgumentException("The maximum needs to be greater than minimum!");
            }
            Calculate(min, max, maxTicks);
            // The out arguments are the readonly fields themselves, so FillArray writes straight
            // into Values and Labels.
            FillArray(max, out Values, out Labels);
        }

        /// <summary>
        /// The caller sets the tick spacing here; Range is still rounded, but it does not drive the
        /// interval.
        /// </summary>
        public AxisCalculation(double min, double max, double interval){
            if (max <= min){
                throw new ArgumentException("The maximum needs to be greater than minimum!");
            }
            Calculate(min, max, interval);
            FillArray(max, out Values, out Labels);
        }


        private void FillArray(double max, out double[] values, out string[] labels){
            NumberFormat = DetermineNumberFormat(Interval);
            double val              = NiceMin;
            // One value per step from NiceMin until max is covered, plus the starting tick. For
            // min 3, max 87 and maxTicks 10: NiceMin 0, Interval 10, Ceiling(8.7) + 1 gives 10
            // values, 0 to 90.
            int    numOfValuesToFit = (int)Math.Ceiling((max - NiceMin) / Interval) + 1;

            values = new double[numOfValuesToFit];
            labels = new string[numOfValuesToFit];
            for (int i = 0; i < numOfValuesToFit; i++){
                Values[i] = val;
                Labels[i] = val.ToString(NumberFormat);
                val += Interval;
            }
        }


        /// <summary>
        /// If interval is already a whole number, display without any digits after comma
        /// </summary>
        private string DetermineNumberFormat(double value) {
            // The tolerance absorbs floating-point noise, so an interval such as 10 gets labels
            // with no decimals.
            if (value >= 1 && (value - (int)value) <= 0.000001) {
                return FormatString;
            }

            // An interval below 0.01 gets as many decimals as its first digit needs, 0.001 three.
            int digits = (int)Math.Ceiling(-Math.Log10(value) - 0.000001);
            return digits > 2 ? "0." + new string('0', digits) : FormatStringWithDigits;
        }


        private void Calculate(double minPoint, double maxPoint, int maxTicks){
            // The span is rounded up to a nice number (not to nearest), so the nice range is never
            // smaller than the data. For a span of 84: fraction 8.4 > 5 gives 100.
            Range   = NiceNum(maxPoint - minPoint, false);
            // The spacing is rounded to the nearest 1, 2 or 5 step. For 100 / 9 = 11.1: fraction
            // 1.11 < 1.5 gives 10.
            Interval   = NiceNum(Range / (maxTicks - 1), true);
            // Both ends are snapped outward to whole multiples of the interval, so the data always
            // lies inside [NiceMin, NiceMax].
            NiceMin = Math.Floor(minPoint  / Interval) * Interval;
            NiceMax = Math.Ceiling(maxPoint / Interval) * Interval;
        }

        
        private void Calculate(double minPoint, double maxPoint, double interval){
            Range   = NiceNum(maxPoint - minPoint, false);
            this.Interval   = interval;
            NiceMin = Math.Floor(minPoint / Interval) * Interval;
            NiceMax = Math.Ceiling(maxPoint / Interval) * Interval;
        }


        /// <summary>
        /// Nicely rounds a range number by rounding or taking ceiling 
        /// </summary>
        private double NiceNum(double range, bool round){
            double niceFraction;
            // The exponent splits range into fraction × 10^exponent, with the fraction in [1, 10).
            double exponent      = Math.Floor(Math.Log10(range));
            double fractionPart  = range / Math.Pow(10, exponent);
            // Rounding picks the closest nice step, used for tick spacing. The else branch takes
            // the next nice value at or above the fraction, used for the whole range.
            if (round){
                if (fractionPart < 1.5)
                    niceFraction = 1;
                else if (fractionPart < 3)
                    niceFraction = 2;
                else if (fractionPart < 7)
                    niceFraction = 5;
                else
                    niceFraction = 10;
            } else {
                if (fractionPart <= 1)
                    niceFraction = 1;
                else if (fractionPart <= 2)
                    niceFraction = 2;
                else if (fractionPart <= 5)
                    niceFraction = 5;
                else
                    niceFraction = 10;
            }

            return niceFraction * Math.Pow(10, exponent);
        }
    }
}
