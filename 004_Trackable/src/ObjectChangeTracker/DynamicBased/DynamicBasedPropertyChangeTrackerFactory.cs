/*
 * Builds a dynamic tracker that watches every public instance property of TInterface that has a
 * setter.
 */
using System.Linq;
using System.Reflection;

namespace Trackable.ObjectChangeTracker.DynamicBased
{
    public static class DynamicBasedPropertyChangeTrackerFactory
    {
        public static DynamicBasedPropertyChangeTracker<TInterface> CreateForPublicSetProps<TInterface>(TInterface instance) where TInterface : class
        {
            // For an interface type, GetProperties leaves out properties declared only on base
            // interfaces.
            var trackableProperties = typeof(TInterface).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite);
            
            return new DynamicBasedPropertyChangeTracker<TInterface>(instance, trackableProperties);
        }
    }
}
