/*
 * Map interaction tool switched on and off per map pane, with its own cursor.
 */
namespace VevaInterfaces
{
    using System.Windows.Input;

    using Services;

    public interface IInteractionTool
    {
        void ActivateInteraction(IMapPane map);

        void DeactivateInteraction(IMapPane map);

        Cursor InteractionCursor { get; }
    }
}
