/*
 * Map selection modes. Navigate, at 0, is the default.
 */
namespace VevaInterfaces.VevaTypes
{
    public enum VevaMapSelectionMode
    {
        Navigate,
        AreaSelect,
        EvaluateSelect,
    }
}
