namespace VevaInterfaces
{
    /// <summary>
    /// Selectable item that can also be flagged as the primary selection.
    /// </summary>
    public interface IPrimarySelectable : ISelectable
    {
        bool IsPrimarySelected { get; set; }
    }
}
