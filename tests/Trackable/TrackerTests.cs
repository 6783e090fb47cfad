using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Trackable.CollectionChangeTracker.DynamicBased;
using Trackable.CollectionChangeTracker.EventBased;
using Trackable.ObjectChangeTracker.Common;
using Trackable.ObjectChangeTracker.DynamicBased;
using Trackable.ObjectChangeTracker.EventBased;
using UndoRedo.Core.Extensions;
using Xunit;

namespace Tests.Trackable
{
    public class TrackerTests
    {
        private sealed class TrackedList : DynamicBasedTrackableCollection<IShape>
        {
            public TrackedList(IList<IShape> shapes, IEnumerable<PropertyInfo> properties) : base(shapes, properties)
            {
                Initialize();
            }
        }

        [Fact]
        public void Event_based_tracker_records_changes_from_the_initial_value()
        {
            var shape = new Shape { Width = 1 };
            var notified = new List<string>();
            var tracker = new EventBasedPropertyChangeTracker<IShape>(shape, info => notified.Add(info.Name), s => s.Width);

            shape.Width = 5;
            var change = Assert.Single(tracker.PropertyChangeTracker.Changes);
            shape.Width = 1;

            Assert.Equal(("Width", 1, 5), (change.PropertyName, change.InitialPropertyValue, change.CurrentPropertyValue));
            Assert.False(tracker.HasAnyChanges);
            Assert.Equal(new[] { "Width", "Width" }, notified);
        }

        [Fact]
        public void A_notice_for_all_properties_is_ignored()
        {
            var shape = new Shape();
            var tracker = new EventBasedPropertyChangeTracker<IShape>(shape, s => s.Width);

            shape.RaiseAllChanged();

            Assert.False(tracker.HasAnyChanges);
        }

        [Fact]
        public void Dynamic_proxy_tracks_sets_made_through_the_interface()
        {
            var shape = new Shape { Width = 2, Label = "label" };
            var tracker = DynamicBasedPropertyChangeTrackerFactory.CreateForPublicSetProps<IShape>(shape);
            var proxy = tracker.ActLikeDecoratedType;

            proxy.Width = 7;

            Assert.Equal(7, shape.Width);
            Assert.Equal(49, proxy.Area());
            Assert.Equal("label", proxy.Label);
            var change = Assert.Single(tracker.PropertyChangeTracker.Changes);
            Assert.Equal(("Width", 2, 7), (change.PropertyName, change.InitialPropertyValue, change.CurrentPropertyValue));
        }

        [Fact]
        public void Event_based_collection_tracker_follows_items_and_their_values()
        {
            var kept = new Shape();
            var removed = new Shape();
            var collection = new ObservableCollection<Shape> { kept, removed };
            var tracker = new EventBasedObservableCollectionTracker<Shape>(collection, typeof(Shape).SelectCurrentAndBaseUndoAffectedProperties());
            var added = new Shape();

            collection.Add(added);
            collection.Remove(removed);
            kept.Width = 4;
            kept.Label = "untracked";

            Assert.Equal(new[] { added }, tracker.AddedItems);
            Assert.Equal(new[] { removed }, tracker.RemovedItems);
            var change = Assert.Single(tracker.ProperyChanges);
            Assert.Same(kept, change.Instance);
            Assert.True(tracker.HasAnyChanges);
        }

        [Fact]
        public void Dynamic_collection_hands_out_tracking_proxies_of_its_items()
        {
            var first = new Shape { Width = 1 };
            var shapes = new List<IShape> { first };
            var tracked = new TrackedList(shapes, typeof(IShape).SelectCurrentAndBaseUndoAffectedProperties());
            var list = tracked.ActLikeDecoratedType();
            var second = new Shape();

            list.Add(second);
            list[1].Width = 3;
            list.RemoveAt(0);

            Assert.Equal(new IShape[] { second }, shapes);
            Assert.Equal(3, second.Width);
            Assert.True(list.Count == 1);
            Assert.Equal(new IShape[] { second }, tracked.AddedItems);
            Assert.Equal(new IShape[] { first }, tracked.RemovedItems);
            Assert.Equal(3, list.Single().Width);
        }

        [Fact]
        public void Disposed_repository_tracks_and_lists_nothing()
        {
            var repository = new PropertyChangeTrackerRepository(new[] { "Width" });
            repository.TrackPropertyValueChange(new Shape(), "Width", 1, 2);

            repository.Dispose();

            Assert.Empty(repository.Changes);
            Assert.False(repository.IsPropertyTrackable("Width"));
        }
    }
}
