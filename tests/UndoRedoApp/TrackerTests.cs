using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommonLightweightUtils.Collections.OptimizedObservableCollection;
using Tests.Trackable;
using UndoRedo.App.UndoCapableCollections;
using UndoRedo.App.UndoCapableDynamicDecorator;
using UndoRedo.App.UndoCapableObject.EventBased;
using UndoRedo.Contracts;
using UndoRedo.Core.Engine;
using Xunit;

namespace Tests.UndoRedoApp
{
    public class TrackerTests
    {
        private static void InTransaction(IUndoService service, IUndoAffectedElement element, System.Action change)
        {
            var transaction = service.StartTransaction("step", element);
            change();
            transaction.Commit();
        }

        [Fact]
        public void Property_changes_become_undo_steps()
        {
            var service = new UndoService();
            var shape = new Shape { Width = 1 };
            using (var tracker = new UndoCapableEventBasedPropertyChangeTracker<Shape>(shape, service))
                InTransaction(service, tracker, () => shape.Width = 5);

            service.Undo();
            Assert.Equal(1, shape.Width);
            service.Redo();
            Assert.Equal(5, shape.Width);
        }

        [Fact]
        public void Observable_collection_changes_are_each_undone()
        {
            var service = new UndoService();
            Shape a = new Shape(), b = new Shape(), c = new Shape(), d = new Shape();
            var collection = new ObservableCollection<Shape> { a, b };
            var states = new List<Shape[]> { collection.ToArray() };
            using (var tracker = new UndoCapableEventBasedObservableCollectionTracker<Shape>(collection, service))
            {
                foreach (var change in new System.Action[] { () => collection.Add(c), () => collection.Remove(a), () => collection[0] = d, () => collection.Move(0, 1), () => collection.Clear() })
                {
                    InTransaction(service, tracker, change);
                    states.Add(collection.ToArray());
                }
                InTransaction(service, tracker, () => collection.Add(a));
                InTransaction(service, tracker, () => a.Width = 9);
            }

            service.Undo();
            Assert.Equal(0, a.Width);
            service.Undo();
            for (var step = states.Count - 2; step >= 0; step--)
            {
                service.Undo();
                Assert.Equal(states[step], collection);
            }
        }

        [Fact]
        public void Undoing_a_removal_puts_the_item_back_at_its_index()
        {
            var service = new UndoService();
            Shape a = new Shape(), b = new Shape(), c = new Shape();
            var collection = new ObservableCollection<Shape> { a, b, c };
            using (var tracker = new UndoCapableEventBasedObservableCollectionTracker<Shape>(collection, service))
            {
                InTransaction(service, tracker, () => collection.Remove(b));
                InTransaction(service, tracker, () => collection.Insert(1, b));
            }

            service.Undo();
            service.Undo();
            Assert.Equal(new[] { a, b, c }, collection);
            service.Redo();
            service.Redo();

            Assert.Equal(new[] { a, b, c }, collection);
        }

        [Fact]
        public void Optimized_collection_tracker_flushes_buffered_item_changes_as_one_step_per_item()
        {
            var service = new UndoService();
            var collection = new OptimizedObservableCollection<Shape> { new Shape() };
            Shape added1 = new Shape(), added2 = new Shape();
            using (var tracker = new UndoCapableEventBasedOptimizedObservableCollectionTracker<Shape>(collection, service))
            {
                var transaction = service.StartTransaction("dialog", tracker);
                collection.AddRange(new[] { added1, added2 });
                collection[0].Width = 3;
                collection[0].Width = 4;
                tracker.FlushBufferedChanges();
                transaction.Commit();
            }

            Assert.Equal(4, collection[0].Width);
            service.Undo();
            Assert.Equal(0, collection[0].Width);
            Assert.Single(collection);
        }
    }
}
