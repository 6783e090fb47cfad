namespace VevaViewModels.VisualLayers.Support
{
    /// <summary>
    /// The map data layers whose updates can be suspended.
    /// </summary>
    public enum LayerType
    {
        MasterFields
    }
}
