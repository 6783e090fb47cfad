using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommonLightweightUtils.Collections.CollectionChanges;
using CommonLightweightUtils.Collections.CollectionItemPropertyChanges;
using CommonLightweightUtils.Collections.CollectionItemPropertyValueChanges;
using CommonLightweightUtils.Collections.OptimizedObservableCollection;
using CommonLightweightUtils.Collections.Synchronization;
using CommonLightweightUtils.Extensions;
using CommonLightweightUtils.Extensions.Synchronization;
using Xunit;

namespace Tests.CommonLightweightUtils
{
    public class CollectionTests
    {
        [Fact]
        public void Collection_changes_fan_out_to_every_callback_and_per_action_delegates()
        {
            var collection = new ObservableCollection<int> { 1 };
            var provider = new CollectionChangedNotificationProvider<int>(collection);
            var seen = new List<string>();
            var first = provider.SubscribeForCollectionChanges(info => seen.Add("first " + info.CollectionChangedEventArgs.Action));
            var action = new CollectionChangedActionBuilder<int>()
                .WithAddAction((list, added) => seen.Add("added " + added.Single()))
                .WithRemoveAction((list, removed) => seen.Add("removed " + removed.Single()))
                .WithReplaceAction((list, index, oldItem, newItem) => seen.Add($"replaced {oldItem} by {newItem} at {index}"))
                .Build();
            provider.SubscribeForCollectionChanges(action.Execute);

            collection.Add(2);
            first.Dispose();
            collection[0] = 5;
            collection.Remove(2);
            provider.Dispose();
            collection.Add(9);

            Assert.Equal(new[] { "first Add", "added 2", "replaced 1 by 5 at 0", "removed 2" }, seen);
            Assert.Throws<ArgumentException>(() => new CollectionChangedActionBuilder<int>().WithMoveAction((l, o, n) => { }).WithMoveAction((l, o, n) => { }));
        }

        [Fact]
        public void Item_providers_report_plain_and_value_changes_of_current_items_only()
        {
            var removed = new TestItem();
            var collection = new ObservableCollection<TestItem> { removed };
            var plain = new List<string>();
            var values = new List<CollectionItemPropertyValueChangedInfo<TestItem>>();
            using (collection.SubscribeForCollectionItemChanges(info => plain.Add(info.PropertyChangedEventArgs.PropertyName)))
            using (var valueProvider = new CollectionItemPropertyValueChangedNotificationProvider<TestItem>(collection))
            {
                IDisposable oneShot = null;
                oneShot = valueProvider.SubscribeForCollectionItemValueChanges(info => oneShot.Dispose());
                valueProvider.SubscribeForCollectionItemValueChanges(values.Add);
                var added = new TestItem();
                collection.Add(added);
                collection.Remove(removed);
                removed.Value = 1;
                added.Name = "plain";
                added.Value = 2;
            }

            Assert.Equal(new[] { "Name", "Value" }, plain);
            var change = Assert.Single(values);
            Assert.Equal(0, change.PropertyValueChangedEventArgs.OldValue);
            Assert.Equal(2, change.PropertyValueChangedEventArgs.NewValue);
            Assert.Same(collection, change.OwnerCollection);
        }

        [Fact]
        public void Boxed_provider_follows_inner_items_through_outer_changes()
        {
            var outer = new ObservableCollection<TestItem> { new TestItem() };
            var provider = outer.ProvideBoxedCollectionItemPropertyChangedNotification<TestItem, TestItem>(item => item.Children);
            var changed = new List<TestItem>();
            provider.SubscribeForInnerCollectionItemPropertyChanges(info => changed.Add(info.OwnerCollectionItem));
            var inner = new TestItem();
            outer[0].Children.Add(inner);
            var addedOuter = new TestItem();
            addedOuter.Children.Add(new TestItem());
            outer.Add(addedOuter);

            inner.Name = "a";
            addedOuter.Children[0].Name = "b";

            Assert.Equal(new[] { inner, addedOuter.Children[0] }, changed);
        }

        [Fact]
        public void Boxed_provider_keeps_a_shared_inner_collection_and_lets_go_on_dispose()
        {
            var inner = new ObservableCollection<TestItem> { new TestItem() };
            var outer = new ObservableCollection<TestItem> { new TestItem(), new TestItem() };
            var provider = outer.ProvideBoxedCollectionItemPropertyChangedNotification<TestItem, TestItem>(item => inner);
            var changes = 0;
            provider.SubscribeForInnerCollectionItemPropertyChanges(info => changes++);

            outer.RemoveAt(0);
            inner[0].Name = "kept";
            provider.Dispose();
            inner[0].Name = "after dispose";

            Assert.Equal(1, changes);
        }

        [Fact]
        public void Boxed_provider_survives_replacing_an_outer_item()
        {
            var replaced = new TestItem();
            replaced.Children.Add(new TestItem());
            var outer = new ObservableCollection<TestItem> { replaced };
            var changed = new List<string>();
            outer.ProvideBoxedCollectionItemPropertyChangedObservable<TestItem, TestItem>(item => item.Children)
                .Subscribe(info => changed.Add(info.OwnerCollectionItem.Name));
            var replacement = new TestItem();
            replacement.Children.Add(new TestItem());

            outer[0] = replacement;
            replaced.Children[0].Name = "old";
            replacement.Children[0].Name = "new";

            Assert.Equal(new[] { "new" }, changed);
        }

        [Fact]
        public void Reversed_copy_follows_the_source_until_disposed()
        {
            var source = new OptimizedObservableCollection<int>(new[] { 1, 2, 3 });
            var copy = source.CreateSynchronizedReversedCopy(out var subscription);
            source.Add(4);
            source.RemoveAt(0);
            source[0] = 20;
            source.Move(0, 2);
            subscription.Dispose();
            source.Clear();

            Assert.Equal(new[] { 20, 4, 3 }, copy);
        }

        [Fact]
        public void Reversed_copy_mirrors_a_batch_inserted_at_an_index()
        {
            var source = new OptimizedObservableCollection<int>(new[] { 1, 2 });
            var copy = source.CreateSynchronizedReversedCopy(out _);
            source.AddRange(new[] { 3, 4 });

            Assert.Equal(new[] { 4, 3, 2, 1 }, copy);
        }

        [Fact]
        public void Ref_counted_subscriptions_stay_until_the_last_reference_goes()
        {
            var inner = new OptimizedObservableCollection<int>();
            var subscriptions = new Dictionary<object, IDisposable>();
            var calls = 0;
            subscriptions.SubscribeWithRefCount(inner, (args, collection) => calls++);
            subscriptions.SubscribeWithRefCount(inner, (args, collection) => calls++);

            subscriptions.UnsubscribeWithRefCount<object>(inner);
            inner.Add(1);
            subscriptions.UnsubscribeWithRefCount<object>(inner);
            inner.Add(2);
            subscriptions.SubscribeWithRefCount(inner, (args, collection) => calls++);
            subscriptions.UnsubscribeWithRefCount<object>(inner);
            inner.Add(3);

            Assert.Equal(1, calls);
            Assert.Empty(subscriptions);
        }

        [Fact]
        public void Optimized_collection_batches_drive_the_uniform_view_and_the_synchronizer()
        {
            var source = new OptimizedObservableCollection<int>(new[] { 1 });
            var actions = new List<string>();
            source.CollectionChanged += (s, e) => actions.Add($"{e.Action} {(e.NewItems ?? e.OldItems)?.Count}");
            var target = new List<string> { "stale" };
            var synchronizer = new OneWayCollectionSynchronizer<int, string>(source, i => i.ToString());
            synchronizer.AddTargetCollection(target);
            var uniform = UniformedCollectionFactory.CreateFor(source);

            uniform.AddRange(new[] { 2, 3, 4 });
            uniform.RemoveRange(new[] { 1, 3 });
            uniform.Move(1, 0);
            uniform[0] = 5;
            synchronizer.Dispose();
            source.Add(6);

            Assert.Equal(new[] { "Add 3", "Remove 2", "Move 1", "Replace 1", "Add 1" }, actions);
            Assert.Equal(new[] { "5", "2" }, target);
        }

        [Fact]
        public void Uniform_view_of_a_plain_observable_collection_changes_it_live()
        {
            var collection = new ObservableCollection<int> { 1, 2 };
            var uniform = UniformedCollectionFactory.CreateFor(collection);
            var events = 0;
            collection.CollectionChanged += (s, e) => events++;

            uniform.AddRange(new[] { 3, 4 });
            uniform.RemoveRange(new[] { 1 });
            uniform.Move(0, 2);

            Assert.Equal(new[] { 3, 4, 2 }, collection);
            Assert.Equal(4, events);
        }
    }
}
