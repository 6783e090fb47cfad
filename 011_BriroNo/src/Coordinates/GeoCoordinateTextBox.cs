/*
 * A text box that keeps a typed latitude or longitude in step with a double Value dependency
 * property, which binds two-way by default. Each edit raises TextChanged, and OnTextChanged parses
 * the text into Value, or sets NaN when it cannot be parsed. Setting Value from outside can
 * reformat the text through Location's formatters, and a flag stops that write from being parsed
 * back. Parsing accepts either a plain signed number, or a hemisphere letter at the start or end
 * with one to three degree, minute and second parts, which are folded into signed decimal degrees.
 */
#region using

using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

using BriroNo.Properties;

using VevaCore.Geodesy;

using VevaInterfaces.VevaTypes;

using VevaViewModels.Geodesy;

#endregion

namespace BriroNo.Coordinates {
    public class GeoCoordinateTextBox : TextBox {
        /// <summary>
        /// NaN is the default and stands for "no valid coordinate"; ValueChanged returns early on
        /// NaN, so unparseable typing is left on screen as the user typed it.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(double),
            typeof(GeoCoordinateTextBox),
            new FrameworkPropertyMetadata(
                double.NaN,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                ValueChanged));

        public double Value {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// True only while ValueChanged writes Text, so OnTextChanged skips its own formatted
        /// output instead of writing Value back.
        /// </summary>
        private bool DontUpdateFromTextChange { get; set; }
        /// <summary>
        /// Stays false until ValueChanged has formatted the text once; after that, every non-NaN
        /// Value change refreshes the tooltip.
        /// </summary>
        private bool CanCreateToolTip { get; set; }

        /// <summary>
        /// The setter is public and the getter private; the constructor starts at Longitude, and
        /// GeoLatitudeTextBox switches it to Latitude.
        /// </summary>
        public GeoCoordinateMode Mode { private get; set; }
        /// <summary>
        /// Returns true if the current text is valid.
        /// An empty string is not valid
        /// </summary>
        public bool IsValid {
            // The text is parsed again on every read, and the parsed number is thrown away.
            get {
                double value;
                return TryParse(Text, out value);
            }
        }

        /// <summary>
        /// Takes the first character of the localized abbreviation, so IsNorth and the other letter
        /// checks accept that letter as well as the English one.
        /// </summary>
        private static char GetHemisphereLetter(Hemisphere hemisphere) {
            if(hemisphere == Hemisphere.North) {
                return BriroNo.Properties.Resources.NorthAbbreviation.First();
            }
            if(hemisphere == Hemisphere.East) {
                return BriroNo.Properties.Resources.EastAbbreviation.First();
            }
            if(hemisphere == Hemisphere.South) {
                return BriroNo.Properties.Resources.SouthAbbreviation.First();
            }
            if(hemisphere == Hemisphere.West) {
                return BriroNo.Properties.Resources.WestAbbreviation.First();
            }
            return ' ';
        }

        private static void ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var newValue = (double)e.NewValue;
            if(double.IsNaN(newValue)) {
                return;
            }

            var textBox = d as GeoCoordinateTextBox;
            if(textBox == null) {
                return;
            }

            if(textBox.CanCreateToolTip) {
                // Set the tooltip to the current value
                textBox.ToolTip = textBox.IsValid ? textBox.ToString() : BriroNo.Properties.Resources.InvalidGeodeticCoordinate;
            }

            var parent = textBox.Parent as FrameworkElement;
            // Once the parent is initialized and the box is enabled and non-empty, the typed text
            // is kept as it is; reformatting happens only for an empty or disabled box or before
            // the parent is initialized.
            if(parent?.IsInitialized == true && textBox.IsEnabled && !string.IsNullOrEmpty(textBox.Text)) {
                // Don't reformat the text if the textBox has been created
                // previously.
                return;
            }

            // Avoid feedback loop
            textBox.DontUpdateFromTextChange = true;
            textBox.Text = textBox.Mode == GeoCoordinateMode.Longitude
                ? Location.FormatLongitude(newValue)
                : Location.FormatLatitude(newValue);
            textBox.DontUpdateFromTextChange = false;

            // From here on, later Value changes also set the tooltip.
            textBox.CanCreateToolTip = true;
        }

        /// <summary>
        /// Upper casing applies to typed characters, which is why the parser only has to look for
        /// upper-case unit and hemisphere letters.
        /// </summary>
        public GeoCoordinateTextBox() {
            Mode = GeoCoordinateMode.Longitude;
            CharacterCasing = CharacterCasing.Upper;
            Width = 125;

            WeakEventManager<GeoCoordinateTextBox, TextChangedEventArgs>.AddHandler(this, "TextChanged", OnTextChanged);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e) {
            var textBox = sender as GeoCoordinateTextBox;
            if(textBox == null || DontUpdateFromTextChange) {
                return;
            }

            double value;
            // A failed parse writes NaN, which ValueChanged ignores, so the text stays as typed
            // while bound sources receive NaN.
            Value = TryParse(Text, out value) ? value : double.NaN;
        }

        public override string ToString() {
            // Validity is judged from the text, but the output is formatted from Value.
            if (!IsValid) return BriroNo.Properties.Resources.InvalidData;
            return Mode != GeoCoordinateMode.Latitude
                ? Location.FormatLongitude(Value)
                : Location.FormatLatitude(Value);
        }

        /// <summary>
        /// Example in latitude mode: 12°30'15"N becomes "12 30 15 N", GetHemisphere takes N from
        /// the end and leaves "12 30 15", and the result is 12 + 30/60 + 15/3600 ≈ 12.504167.
        /// </summary>
        private bool TryParse(string input, out double value) {
            var trimmedInput = input.Trim();
            // A plain number uses the current culture and keeps its own sign. Without a
            // hemisphere letter, its size must stay below 180 for a longitude and 90 otherwise.
            if(double.TryParse(trimmedInput, out value)) {
                // Allow degrees to be typed in as one number
                return Math.Abs(value) < (Mode == GeoCoordinateMode.Longitude ? 180 : 90);
            }

            // Sanitize the input. Typed text is upper-cased, so the unit letters are D, M and S;
            // an S is taken as seconds only right after a digit and not at the end, where it is
            // the South letter.
            trimmedInput = trimmedInput.ReplaceAny(new[] { '°', '\'', '"', 'd', 'm', 's', 'D', 'M', '*', '“', '‘' }, ' ');
            // Example: in "45 30S" the S is at the end, so it is kept and read as South, which
            // gives -45.5.
            trimmedInput = Regex.Replace(trimmedInput, @"(?<=\d)S(?!\s*$)", " ");
            while(trimmedInput.Contains("  ")) {
                // Replace multiple spaces
                trimmedInput = trimmedInput.Replace("  ", " ");
            }

            // At least a hemisphere letter and one digit are needed.
            if(trimmedInput.Length < 2) {
                return false;
            }

            Hemisphere hemisphere;
            string remainingText;
            if(!GetHemisphere(trimmedInput, out hemisphere, out remainingText)) {
                return false;
            }

            // Spaces are already collapsed and the remaining text is trimmed, so each part is a
            // single number.
            var parts = remainingText.Split(' ');
            double degrees, minutes, seconds;
            if(!ParseParts(parts, out degrees, out minutes, out seconds)) {
                return false;
            }

            // The sign comes only from the hemisphere, because ParseParts rejects negative parts.
            var sign = (hemisphere == Hemisphere.West || hemisphere == Hemisphere.South) ? -1 : 1;
            value = sign * (degrees + minutes / 60.0 + seconds / 3600.0);
            return true;
        }

        /// <summary>
        /// A fractional part has to be the last part. Example: "30.51" gives degrees 30 and minutes
        /// 30.6, so minutes become 30 and seconds (0.51 - 0.5) * 3600 ≈ 36.
        /// </summary>
        private bool ParseParts(string[] parts, out double degrees, out double minutes, out double seconds) {
            degrees = 0;
            minutes = 0;
            seconds = 0;

            var partCount = parts.Length;
            if(partCount == 0 || partCount > 3) {
                return false;
            }

            if(!double.TryParse(parts[0], NumberStyles.Float, CultureInfo.CurrentCulture, out degrees)) {
                return false;
            }
            // Degrees must lie in [0, 180) for longitude and [0, 90) otherwise; the upper bound
            // itself is rejected.
            if(degrees < 0 || degrees >= (Mode == GeoCoordinateMode.Longitude ? 180 : 90)) {
                return false;
            }
            if(!degrees.IsInteger()) {
                if(partCount > 1) {
                    // We don't take two numbers
                    return false;
                }

                // Calculate minutes & seconds
                var decimalPart = degrees - (int)degrees;
                degrees = (int)degrees;
                // take this decimal part and convert to minutes
                minutes = decimalPart * 60.0;
                // Example: "30.75" gives exactly 45 minutes, so seconds stay zero.
                if(minutes.IsInteger()) {
                    return true;
                }

                // Now take this decimal part & convert to seconds, strip off the whole minutes first
                decimalPart = decimalPart - ((int)minutes) / 60.0;
                minutes = (int)minutes;
                seconds = decimalPart * 3600.0;
                return true;
            }

            if(partCount > 1) {
                if(!double.TryParse(parts[1], NumberStyles.Float, CultureInfo.CurrentCulture, out minutes)) {
                    return false;
                }

                // Minutes must lie in [0, 60).
                if(minutes < 0 || minutes >= 60) {
                    return false;
                }
            }

            // Example: "10 15.5" gives minutes 15 and seconds 0.5 * 60 = 30.
            if(!minutes.IsInteger()) {
                if(partCount > 2) {
                    // We don't take two numbers
                    return false;
                }
                // Calculate seconds
                var decimalPart = minutes - (int)minutes;
                minutes = (int)minutes;
                seconds = decimalPart * 60.0;
                return true;
            }

            // We need a seconds
            if(partCount == 3) {
                if(!double.TryParse(parts[2], NumberStyles.Float, CultureInfo.CurrentCulture, out seconds)) {
                    return false;
                }

                return (0.0 <= seconds) && (seconds < 60.0);
            }
            // With one or two whole parts, the missing minutes and seconds stay zero.
            return true;
        }

        /// <summary>
        /// The first character is checked before the last, so a leading letter wins. Longitude mode
        /// accepts only E or W, and any other mode accepts N or S. Example: "W 7 30" gives West
        /// with the remaining text "7 30".
        /// </summary>
        private bool GetHemisphere(string input, out Hemisphere hemisphere, out string remainingText) {
            remainingText = null;
            hemisphere = Hemisphere.North;
            input = input.Trim();
            if(input.Length < 2) {
                return false;
            }
            var firstLetter = input.First();
            var lastLetter = input.Last();

            if(Mode == GeoCoordinateMode.Longitude) {
                if(IsEast(firstLetter) || IsWest(firstLetter)) {
                    hemisphere = IsEast(firstLetter) ? Hemisphere.East : Hemisphere.West;
                    remainingText = input.Substring(1, input.Length - 1);
                }
                else if(IsEast(lastLetter) || IsWest(lastLetter)) {
                    hemisphere = IsEast(lastLetter) ? Hemisphere.East : Hemisphere.West;
                    remainingText = input.Substring(0, input.Length - 1);
                }
                else {
                    return false;
                }
            }
            else {
                if(IsNorth(firstLetter) || IsSouth(firstLetter)) {
                    hemisphere = IsNorth(firstLetter) ? Hemisphere.North : Hemisphere.South;
                    remainingText = input.Substring(1, input.Length - 1);
                }
                else if(IsNorth(lastLetter) || IsSouth(lastLetter)) {
                    hemisphere = IsNorth(lastLetter) ? Hemisphere.North : Hemisphere.South;
                    remainingText = input.Substring(0, input.Length - 1);
                }
                else {
                    return false;
                }
            }

            remainingText = remainingText.Trim();
            return true;

        }

        /// <summary>
        /// Each of these checks compares against both the localized first letter and the fixed
        /// English letter.
        /// </summary>
        private bool IsNorth(char letter) {
            return (letter == GetHemisphereLetter(Hemisphere.North)) || (letter == 'N');
        }

        private bool IsEast(char letter) {
            return (letter == GetHemisphereLetter(Hemisphere.East)) || (letter == 'E');
        }

        private bool IsSouth(char letter) {
            return (letter == GetHemisphereLetter(Hemisphere.South)) || (letter == 'S');
        }

        private bool IsWest(char letter) {
            return (letter == GetHemisphereLetter(Hemisphere.West)) || (letter == 'W');
        }
    }
}
