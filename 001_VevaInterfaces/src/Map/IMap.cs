/*
 * Map contract exposing its layers, a clone method, compass visibility and map mode.
 */
namespace VevaInterfaces.Map
{
    public interface IMap
    {
        System.Collections.Generic.IEnumerable<IMapLayer> LayersImmutable { get; }

        IMap Clone();
        void SetCompassVisibility(bool visible);
        void SetMapMode(VevaTypes.MapMode mapMode);
    }
}
