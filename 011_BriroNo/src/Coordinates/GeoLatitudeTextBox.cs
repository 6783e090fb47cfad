/*
 * Coordinate text box preset to latitude mode, so it parses N/S letters within 90 degrees.
 */
#region using

using VevaInterfaces.VevaTypes;

#endregion

namespace BriroNo.Coordinates {
    public class GeoLatitudeTextBox : GeoCoordinateTextBox {
        public GeoLatitudeTextBox() {
            Mode = GeoCoordinateMode.Latitude;
        }
    }
}
