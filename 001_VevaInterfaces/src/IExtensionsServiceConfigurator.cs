/*
 * Takes an extensions service and an undo service and returns a configured extensions service.
 */
namespace VevaInterfaces
{
    using UndoRedo.Contracts;

    public interface IExtensionsServiceConfigurator
    {
        IExtensionsService ConfigureUndoCapableExtensionsService(IExtensionsService extensionsService, IUndoService undoService);
    }
}
