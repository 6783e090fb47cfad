using System;
using VevaInterfaces;

namespace MileDex
{
    /// <summary>
    /// Static access to the application's service locator, which the application sets at start.
    /// </summary>
    public static class ServiceLocator
    {
        public static IServiceLocator Current { get; set; }

        /// <summary>
        /// A required service that cannot be had throws; otherwise null is returned for it.
        /// </summary>
        public static T GetGlobalService<T>(bool isRequired = true) where T : class
        {
            var service = Current?.GetGlobalService<T>(isRequired);
            if (service == null && isRequired)
                throw new InvalidOperationException($"The service {typeof(T).Name} is not available.");
            return service;
        }
    }
}
