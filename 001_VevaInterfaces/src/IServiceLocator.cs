/*
 * Service registry keyed by contract type, with add, remove and lookup, plus a global lookup and
 * direct access to the selection service.
 */
namespace VevaInterfaces
{
    using Services;

    public interface IServiceLocator
    {
        void AddService<TContract>(TContract service)
            where TContract : class;

        void RemoveService<TContract>()
            where TContract : class;

        /// <summary>
        /// isRequired defaults to true.
        /// </summary>
        TContract GetService<TContract>(bool isRequired = true)
            where TContract : class;

        IVevaSelectionService VevaSelection { get; }

        TContract GetGlobalService<TContract>(bool isRequired = true)
            where TContract : class;
    }
}
