using System;

namespace VevaInterfaces.Services
{
    /// <summary>
    /// Defines a service that controls the map drawing tools, placemarks and annotations.
    /// </summary>
    public interface IToolboxService
    {
        /// <summary>
        /// Gets the standard pointer tool that can never be replaced.
        /// </summary>
        IInteractionTool PointerTool { get; }

        /// <summary>
        /// Gets or sets the current drawing tool that represents the last activated tool.
        /// 
        /// The tool remains active until the user finishes the tool selection or the user switches to another tool.
        /// If the tool is set to null, the standard pointer tool is being activated.
        /// </summary>
        IInteractionTool CurrentTool { get; set; }

        /// <summary>
        /// Fires when the <see cref="CurrentTool"/> has been changed.
        /// </summary>
        event EventHandler CurrentToolChanged;

        /// <summary>
        /// Registers a map pane to receive tool change events and be able to send tool events to the provider.
        /// </summary>
        /// <param name="mapPane">The map pane</param>
        void RegisterContext(IMapPane mapPane);

        /// <summary>
        /// Unregisters a registered map pane.
        /// </summary>
        /// <param name="mapPane">The map pane</param>
        void UnregisterContext(IMapPane mapPane);
    }
}
