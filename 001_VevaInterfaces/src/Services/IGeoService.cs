/*
 * Converts between project coordinates and WGS84 locations relative to a settable WGS84 origin,
 * with optional easting and northing lookups.
 */
namespace VevaInterfaces.Services
{
    public interface IGeoService
    {
        // details
        void SetWgs84ProjectOrigin(double longitude, double latitude, double heightAboveEllipsoid);
        void ProjectToLocation(
            // input
            double x, double y, double height,
            // output
            out double latitude, out double longitude, out double heightAboveEllipsoid);
        /// <summary>
        /// Mirrors ProjectToLocation, taking a location and giving project coordinates through out
        /// parameters.
        /// </summary>
        void LocationToProject(
            // input
            double latitude, double longitude, double heightAboveEllipsoid,
            // output
            out double x, out double y, out double height);
        /// <summary>
        /// Results are nullable, so an easting or northing may be absent for a point.
        /// </summary>
        double? GetEasting(double x, double y, double height);
        double? GetNorthing(double x, double y, double height);


        // overall
        void ProjectedToLocation(double easting, double northing, double height, out double latitude, out double longitude, out double heightAbove);
    }
}
