using System.Collections.Generic;
using MileDex;
using VevaViewModels.VisualLayers.Support;

namespace VevaViewModels.Domain
{
    /// <summary>
    /// The open project: it keeps which elements' map data layers are not updated for now.
    /// </summary>
    public class ProjectViewModel : BindableBase
    {
        private readonly HashSet<(LayerType, object)> _suspendedLayerUpdates = new HashSet<(LayerType, object)>();

        public void SuspendMapDataLayerUpdates(bool suspend, LayerType layerType, MasterFieldViewModel element)
        {
            if (suspend)
                _suspendedLayerUpdates.Add((layerType, element));
            else
                _suspendedLayerUpdates.Remove((layerType, element));
        }

        public bool IsMapDataLayerUpdateSuspended(LayerType layerType, object element) =>
            _suspendedLayerUpdates.Contains((layerType, element));
    }
}
