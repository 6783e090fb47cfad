/*
 * Wraps an existing CollectionModificationNotificationProvider<T> in a new fluent provider on each
 * call, and passes the same underlying provider to it.
 */
using CommonLightweightUtils.Collections.CollectionModification;

namespace CommonLightweightUtils.Extensions
{
    public static class CollectionModificationNotificationProviderExtensions
    {
        public static FluentCollectionModificationNotificationProvider<T> Fluent<T>(
            this CollectionModificationNotificationProvider<T> provider)
        {
            return new FluentCollectionModificationNotificationProvider<T>(provider);
        }
    }
}
