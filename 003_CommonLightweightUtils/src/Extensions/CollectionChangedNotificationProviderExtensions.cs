/*
 * Wraps an existing CollectionChangedNotificationProvider<T> in a new fluent provider or a new
 * fluent builder, and hands the same provider instance to the wrapper on each call.
 */
using CommonLightweightUtils.Collections.CollectionChanges;

namespace CommonLightweightUtils.Extensions
{
    public static class CollectionChangedNotificationProviderExtensions
    {
        public static FluentCollectionChangedNotificationProvider<T> Fluent<T>(
            this CollectionChangedNotificationProvider<T> provider)
        {
            return new FluentCollectionChangedNotificationProvider<T>(provider);
        }
        
        public static FluentCollectionChangedNotificationBuilder<T> FluentBuilder<T>(
            this CollectionChangedNotificationProvider<T> provider)
        {
            return new FluentCollectionChangedNotificationBuilder<T>(provider);
        }
    }
}
