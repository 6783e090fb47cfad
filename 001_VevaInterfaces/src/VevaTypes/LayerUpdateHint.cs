/*
 * Sequential byte values, not bit flags: Outlines | Overlays equals 3, which is Tracks.
 */
namespace VevaInterfaces.VevaTypes
{
    public enum LayerUpdateHint : byte
    {
        None = 0,
        Outlines = 1,
        Overlays = 2,
        Tracks = 3,
        Boreholes = 4,
        ProcessedReadings = 5,
        FilteredReadings = 6,
    }
}
