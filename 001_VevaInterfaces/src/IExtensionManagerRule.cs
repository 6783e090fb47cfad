/*
 * Binds one extension type to its manager plus a per-item applicability check.
 */
namespace VevaInterfaces
{
    using System;

    public interface IExtensionManagerRule
    {
        IExtensionManager ManagerInstance { get; }

        Type ExtensionType { get; }

        bool CanApplyFor(IExtensible extensible);
    }
}
