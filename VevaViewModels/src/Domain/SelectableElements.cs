using VevaViewModels.Base;

namespace VevaViewModels.Domain
{
    /// <summary>The project's area on the map; it is never part of a range selection.</summary>
    public class AreaViewModel : SelectableViewModel
    {
    }

    /// <summary>The map's compass; it is never part of a range selection.</summary>
    public class CompassViewModel : SelectableViewModel
    {
    }

    /// <summary>One corner of a field outline; it is never part of a range selection.</summary>
    public class FieldPointViewModel : SelectableViewModel
    {
    }
}
