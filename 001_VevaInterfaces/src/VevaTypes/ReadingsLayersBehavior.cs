/*
 * Choices for readings layers. NoReading is 0 and the default.
 */
namespace VevaInterfaces.VevaTypes
{
    public enum ReadingsLayersBehavior
    {
        NoReading,
        ByField,
        BySensorAndHeight,
        OpenManagerDialog
    }
}
