namespace VevaInterfaces.Map
{
    /// <summary>
    /// One layer of a map, as the map lists them.
    /// </summary>
    public interface IMapLayer
    {
    }
}
