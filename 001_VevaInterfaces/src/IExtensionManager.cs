/*
 * Decides per item whether an extension type applies, creates extension instances, and raises an
 * event carrying the affected items when that decision may change.
 */
namespace VevaInterfaces
{
    using System;

    using VevaTypes;

    public interface IExtensionManager
    {
        event EventHandler<ResizableItemCollectionEventArgs> ShouldApplyExtensionsInvalidated;

        bool ShouldApplyExtensions<TExtension, TExtensible>(TExtensible extensible)
            where TExtension : IExtension
            where TExtensible : IExtensible;

        IExtension CreateExtension(Type extensionType, IExtensible extendedItem);

        /// <summary>
        /// Returns a manager, so setup can be chained.
        /// </summary>
        IExtensionManager Initialize(IServiceLocator serviceLocator);
    }
}
