using System;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using CommonLightweightUtils.Collections.CollectionChanges;
using CommonLightweightUtils.Collections.CollectionItemPropertyChanges;
using CommonLightweightUtils.Collections.CollectionItemPropertyValueChanges;
using CommonLightweightUtils.Collections.CollectionModification;

namespace CommonLightweightUtils.Extensions
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Unlike the IList overload, this moves from to the index of to, and the items between
        /// them shift by one. It does not swap the two.
        /// </summary>
        public static void Move<T>(this ObservableCollection<T> source, T from, T to)
        {
            int fromIndex = source.IndexOf(from);
            int toIndex = source.IndexOf(to);
            source.Move(fromIndex, toIndex);
        }

        /// <summary>
        /// This method can be used to subscribe for any changes of type
        /// <see cref="CollectionModificationInfo{T}"/> of the <see cref="ObservableCollection{T}"/>.
        /// 
        /// IMPORTANT: The returned disposable handle MUST be disposed by the caller.
        /// If you call the method without explicitly disposing the returned disposable handle,
        /// it will be disposed by the garbage collector at some point, but until it's disposed it
        /// will trigger callback method of the subscriber very time the collection is modified.
        /// 
        /// WARNING: Never add properties to the <see cref="ObservableCollection{T}"/>,
        /// that will dynamically change the set of items in that collection as it may keep events
        /// from being handled.
        /// Instead add a Property for the collection and set it's value once.
        /// If you need to dynamically change the contents of the collection,
        /// you can still do so by adding/removing items or using
        /// <see cref="ObservableCollection{T}.Clear"/> on the collection itself.
        /// It's simply that you may get notified many times for changes to 
        /// the collection
        /// </summary>
        /// <typeparam name="T">the type for the <see cref="ObservableCollection{T}"/></typeparam>
        /// <param name="sourceCollection">
        /// the observable collection to subscribe to notifications for changes of</param>
        /// <param name="callbackAction">
        /// a callback that is invoked whenever the <see cref="ObservableCollection{T}"/> changes</param>
        /// <param name="subscribeToPropertyValueChanges">
        /// whether or not to also include changes to any value provided the item in the
        /// <see cref="ObservableCollection{T}"/> exposes properties that raise
        /// <see cref="System.ComponentModel.INotifyPropertyChanged.PropertyChanged"/></param>
        /// <returns></returns>
        public static IDisposable SubscribeForAnyChanges<T>(this ObservableCollection<T> sourceCollection,
            Action<CollectionModificationInfo<T>> callbackAction, bool subscribeToPropertyValueChanges = false)
        {
            // The provider itself is returned as the subscription. Disposing it ends the
            // notifications.
            var notificationProvider = new CollectionModificationNotificationProvider<T>(sourceCollection);
            notificationProvider.SubscribeForAnyChanges(callbackAction, subscribeToPropertyValueChanges);
            return notificationProvider;
        }

        /// <summary>
        /// This method can be used to subscribe for changes to the <see cref="ObservableCollection{T}"/>
        /// that's of type <see cref="CollectionChangedInfo{T}"/>.
        /// 
        /// IMPORTANT: The returned disposable handle MUST be disposed by the caller.
        /// If you call the method without explicitly disposing the returned disposable handle,
        /// it will be disposed by the garbage collector at some point, but until it's disposed it
        /// will trigger callback method of the subscriber very time the collection is modified,
        /// which means that the collection won't be able to be garbage collected either, and
        /// if you call this method a lot of times only to never dispose the handles, you may
        /// very well create memory leaks.
        /// 
        /// For more precise change tracking see
        /// <see cref="SubscribeForCollectionItemChanges{T}"/> and
        /// <see cref="SubscribeForCollectionItemValueChanges{T}"/>.
        /// </summary>
        /// <typeparam name="T">the type of items in the <see cref="ObservableCollection{T}"/></typeparam>
        /// <param name="sourceCollection">
        /// the observable collection to subscribe to modifications of</param>
        /// <param name="collectionChangedDelegate">
        /// the delegate that's invoked whenever the <see cref="ObservableCollection{T}"/>
        /// is modified</param>
        /// <returns></returns>
        public static IDisposable SubscribeForCollectionChanges<T>(this ObservableCollection<T> sourceCollection,
            CollectionChangedDelegate<T> collectionChangedDelegate)
        {
            // Each call builds a separate provider, so every subscription has to be disposed on
            // its own.
            var notificationProvider = new CollectionChangedNotificationProvider<T>(sourceCollection);
            notificationProvider.SubscribeForCollectionChanges(collectionChangedDelegate);
            return notificationProvider;
        }

        /// <summary>
        /// Provides a <see cref="FluentCollectionChangedNotificationProvider{T}"/> instance
        /// that's useful for subscribing to notifications when the <see cref="ObservableCollection{T}"/>
        /// is modified that's of type <see cref="CollectionChangedInfo{T}"/>, but with an optimized
        /// fluent API.
        /// </summary>
        /// <typeparam name="T">the type of items in the <see cref="ObservableCollection{T}"/></typeparam>
        /// <param name="sourceCollection">
        /// the observable collection that you want to subscribe to modification notifications for</param>
        /// <returns></returns>
        public static FluentCollectionChangedNotificationProvider<T> ProvideFluentCollectionChangedNotification<T>(
            this ObservableCollection<T> sourceCollection)
        {
            // The fluent provider is built straight over the collection.
            return new FluentCollectionChangedNotificationProvider<T>(sourceCollection);
        }

        /// <summary>
        /// This provides a <see cref="BoxedCollectionItemPropertyChangedNotificationProvider{TOuter,TInner}"/>
        /// which is useful for subscribing to changes for an inner collection property of a subject
        /// in a <see cref="ObservableCollection{T}"/>.
        /// 
        /// Example: Having an <see cref="ObservableCollection{T}"/> where the item are of type
        /// <code>
        ///     public class Rectangle : INotifyPropertyChanged
        ///     {
        ///         public double X { set; get; }
        /// 
        ///         public double Y { set; get; }
        /// 
        ///         public Point[] Points { set; get; }
        ///     }
        /// </code>
        /// then we could use this method to subscribe to any changes to the individual
        /// <see cref="System.Windows.Point"/> values of any <see cref="Rectangle"/> in the
        /// <see cref="ObservableCollection{Rectangle}"/> as so:
        /// <code>
        ///     var collection = new ObservableCollection&lt;Rectangle&lt;();
        ///     collection.ProvideBoxedCollectionItemPropertyChangedNotification&lt;Rectangle, Point&gt;(
        ///         rectangle => rectangle.Points)
        ///         .SubscribeForInnerCollectionItemPropertyChanges(info =>
        ///         {
        ///             // do whatever you need to do
        ///         });
        /// </code>
        /// </summary>
        /// <typeparam name="TOuter">the type that is the shell for the inner collection</typeparam>
        /// <typeparam name="TInner">the type of items that are in the inner collection</typeparam>
        /// <param name="sourceCollection">
        /// the outer observable collection that's to be subscribed to for any changes to
        /// the properties of items in the (possibly dynamic) inner collection selected by the
        /// <see cref="innerCollectionDelegate"/></param>
        /// <param name="innerCollectionDelegate">
        /// a delegate that selects the collection to be subscribed to for property value changes
        /// of the items contained in the collection</param>
        /// <returns></returns>
        public static BoxedCollectionItemPropertyChangedNotificationProvider<TOuter, TInner>
            ProvideBoxedCollectionItemPropertyChangedNotification<TOuter, TInner>(
                this ObservableCollection<TOuter> sourceCollection,
                InnerCollectionDelegate<TInner, TOuter> innerCollectionDelegate)
        {
            // Only builds the provider. No subscription exists until one of its subscribe methods
            // is called.
            return new BoxedCollectionItemPropertyChangedNotificationProvider<TOuter, TInner>(sourceCollection,
                innerCollectionDelegate);
        }

        /// <summary>
        /// This method can be used to subscribe for changes to individual items of
        /// the collection that is to be of type <see cref="CollectionItemPropertyChangedInfo{T}"/>.
        /// 
        /// IMPORTANT: The returned disposable handle MUST be disposed by the caller.
        /// If you call the method without explicitly disposing the returned disposable handle,
        /// it will be disposed by the garbage collector at some point, but until it's disposed it
        /// will trigger callback method of the subscriber very time the collection is modified,
        /// which means that the collection won't be able to be garbage collected either, and
        /// if you call this method a lot of times only to never dispose the handles, you may
        /// very well create memory leaks.
        /// 
        /// To simply subscribe to modifications done to individual items in the
        /// <see cref="ObservableCollection{T}"/> regardless of the types of those items see
        /// <see cref="SubscribeForCollectionItemValueChanges{T}"/>.
        /// </summary>
        /// <typeparam name="T">the type of items in the <see cref="ObservableCollection{T}"/></typeparam>
        /// <param name="sourceCollection">
        /// the observable collection to subscribe to modifications of</param>
        /// <param name="collectionItemPropertyChangedDelegate">
        /// the delegate that's invoked whenever any of the items in the
        /// <see cref="ObservableCollection{T}"/> raise a property changed event</param>
        /// <returns></returns>
        public static IDisposable SubscribeForCollectionItemChanges<T>(this ObservableCollection<T> sourceCollection,
            CollectionItemPropertyChangedDelegate<T> collectionItemPropertyChangedDelegate)
        {
            // Uses the same provider type as SubscribeForAnyChanges, with a narrower subscription.
            var notificationProvider = new CollectionModificationNotificationProvider<T>(sourceCollection);
            notificationProvider.SubscribeForCollectionItemChanges(collectionItemPropertyChangedDelegate);
            return notificationProvider;
        }
        
        /// <summary>
        /// This method can be used to subscribe for changes of types
        /// <see cref="CollectionItemPropertyValueChangedInfo{T}"/> on items for the
        /// <see cref="ObservableCollection{T}"/>.
        /// 
        /// IMPORTANT: The returned disposable handle MUST be disposed by the caller.
        /// If you call the method without explicitly disposing the returned disposable handle,
        /// it will be disposed by the garbage collector at some point, but until it's disposed it
        /// will trigger callback method of the subscriber very time the collection is modified.
        /// </summary>
        /// <typeparam name="T">the type for the <see cref="ObservableCollection{T}"/></typeparam>
        /// <param name="sourceCollection">
        /// the observable collection to subscribe to notifications for changes of</param>
        /// <param name="callbackAction">
        /// a callback that is invoked whenever an item in the <see cref="ObservableCollection{T}"/>
        /// changes</param>
        /// <returns></returns>
        public static IDisposable SubscribeForCollectionItemValueChanges<T>(
            this ObservableCollection<T> sourceCollection,
            Action<CollectionItemPropertyValueChangedInfo<T>> callbackAction)
        {
            // Each call builds its own provider, and the caller owns it.
            var notificationProvider = new CollectionModificationNotificationProvider<T>(sourceCollection);
            notificationProvider.SubscribeForCollectionItemValueChanges(callbackAction);
            return notificationProvider;
        }

        /// <summary>
        /// This method provides an observable that can be used to observer for changes of types
        /// <see cref="CollectionItemPropertyChangedInfo{T}"/> that are invoked for any inner
        /// collection properties of subjects in a <see cref="ObservableCollection{T}"/>.
        /// 
        /// Example: Having an <see cref="ObservableCollection{T}"/> where the item are of type
        /// <code>
        ///     public class Rectangle : INotifyPropertyChanged
        ///     {
        ///         public double X { set; get; }
        /// 
        ///         public double Y { set; get; }
        /// 
        ///         public Point[] Points { set; get; }
        ///     }
        /// </code>
        /// then we could use this method to observe any changes to the individual
        /// <see cref="System.Windows.Point"/> values of any <see cref="Rectangle"/> in the
        /// <see cref="ObservableCollection{Rectangle}"/> as so:
        /// <code>
        ///     var collection = new ObservableCollection&lt;Rectangle&lt;();
        ///     collection.ProvideBoxedCollectionItemPropertyChangedObservable&lt;Rectangle, Point&gt;(
        ///         rectangle => rectangle.Points)
        ///         .Subscribe(info =>
        ///         {
        ///             // do whatever you need to do
        ///         });
        /// </code>
        /// </summary>
        /// <typeparam name="TOuter">the type that is the shell for the inner collection</typeparam>
        /// <typeparam name="TInner">the type of items that are in the inner collection</typeparam>
        /// <param name="sourceCollection">
        /// the outer observable collection that's to be observed for any changes to
        /// the properties of items in the (possibly dynamic) inner collection selected by the
        /// <see cref="innerCollectionSelector"/></param>
        /// <param name="innerCollectionSelector">
        /// a delegate that selects the collection to be observed for property value changes
        /// of the items contained in the collection</param>
        /// <returns></returns>
        public static IObservable<CollectionItemPropertyChangedInfo<TInner>>
            ProvideBoxedCollectionItemPropertyChangedObservable<TOuter, TInner>(
                this ObservableCollection<TOuter> sourceCollection,
                InnerCollectionDelegate<TInner, TOuter> innerCollectionSelector)
        {
            // Observable.Create defers the work, so nothing subscribes until the observable is
            // subscribed to. Each subscriber gets its own provider. The disposable returned by the
            // inner subscription is what Rx disposes when the subscriber unsubscribes.
            return Observable.Create<CollectionItemPropertyChangedInfo<TInner>>((innerObserver) =>
            {
                // Only OnNext is forwarded. The observable never completes or errors by itself.
                return sourceCollection.ProvideBoxedCollectionItemPropertyChangedNotification(innerCollectionSelector)
                    .SubscribeForInnerCollectionItemPropertyChanges(innerObserver.OnNext);
            });
        }
    }
}
