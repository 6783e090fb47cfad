/*
 * Registry tying extensible types to extensions and their managers. Registration methods return
 * the service for chaining, and lookups give the rules and extensions for a given item.
 */
namespace VevaInterfaces
{
    using System.Collections.Generic;

    public interface IExtensionsService
    {
        IEnumerable<IExtension> CreateExtensions(IExtensionManagerRule managerRule, IExtensible extensible);

        IExtensionManagerRule[] GetExtensionManagersForItem(IExtensible item);

        IExtensionsService RegisterExtensionManager<T>(T extensionManager)
            where T : IExtensionManager;

        IExtensionsService RegisterExtensionFor<TExtensible, TExtension, TExtensionManager>()
            where TExtensible : IExtensible
            where TExtension : IExtension
            where TExtensionManager : IExtensionManager;
        
        /// <summary>
        /// Overload taking a predicate on the concrete extensible type, to limit which items the
        /// extension applies to.
        /// </summary>
        IExtensionsService RegisterExtensionFor<TExtensible, TExtension, TExtensionManager>(
            System.Func<TExtensible, bool> canApplyPredicate)
            where TExtensible : IExtensible
            where TExtension : IExtension
            where TExtensionManager : IExtensionManager;
    }
}
