namespace VevaInterfaces
{
    /// <summary>
    /// Shared read-only instances.
    /// </summary>
    public static class SharedInstances
    {
        public static readonly ISelectable[] EmptySelectableArray = new ISelectable[0];
    }
}
