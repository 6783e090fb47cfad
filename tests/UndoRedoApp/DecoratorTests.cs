using System.Collections.Generic;
using Tests.Trackable;
using UndoRedo.App.UndoCapableDynamicDecorator;
using UndoRedo.App.UndoCapableDynamicDecorator.Contracts;
using UndoRedo.Contracts;
using UndoRedo.Core.Engine;
using Xunit;

namespace Tests.UndoRedoApp
{
    public class DecoratorTests
    {
        private static void InTransaction(IUndoService service, System.Action change)
        {
            var transaction = service.StartTransaction("step", new Shape());
            change();
            transaction.Commit();
        }

        [Fact]
        public void Property_sets_through_the_proxy_are_undoable()
        {
            var service = new UndoService();
            var shape = new Shape { Width = 1 };
            IShape proxy = ((IUndoCapableDynamicDecorator<IShape>)new UndoCapableDynamicBasedPropertyChangeTracker<IShape>(shape, service)).ActLikeDecoratedType;

            InTransaction(service, () => proxy.Width = 5);
            Assert.Equal(5, shape.Width);
            service.Undo();

            Assert.Equal(1, shape.Width);
        }

        [Fact]
        public void A_change_after_an_undo_starts_from_the_restored_value()
        {
            var service = new UndoService();
            var shape = new Shape { Width = 1 };
            IShape proxy = ((IUndoCapableDynamicDecorator<IShape>)new UndoCapableDynamicBasedPropertyChangeTracker<IShape>(shape, service)).ActLikeDecoratedType;

            InTransaction(service, () => proxy.Width = 2);
            service.Undo();
            InTransaction(service, () => proxy.Width = 3);
            service.Undo();

            Assert.Equal(1, shape.Width);
        }

        [Fact]
        public void Collection_calls_through_the_proxy_are_undoable()
        {
            var service = new UndoService();
            Shape a = new Shape(), b = new Shape();
            var shapes = new List<IShape> { a };
            var collection = UndoCapableDynamicBasedTrackableCollection<IShape>.CreateFor(shapes, service);

            InTransaction(service, () => collection.Add(b));
            Assert.Equal(new IShape[] { a, b }, shapes);
            InTransaction(service, () => ((IList<IShape>)collection)[1].Width = 6);
            service.Undo();
            service.Undo();

            Assert.Equal(new IShape[] { a }, shapes);
            Assert.Equal(0, b.Width);
        }

        [Fact]
        public void Removals_are_undone_with_the_removed_items_in_place()
        {
            var service = new UndoService();
            Shape a = new Shape(), b = new Shape(), c = new Shape();
            var shapes = new List<IShape> { a, b, c };
            var list = (IList<IShape>)UndoCapableDynamicBasedTrackableCollection<IShape>.CreateFor(shapes, service);

            InTransaction(service, () => list.Remove(list[1]));
            service.Undo();
            Assert.Equal(new IShape[] { a, b, c }, shapes);

            InTransaction(service, () => list.RemoveAt(1));
            InTransaction(service, () => list.Clear());
            service.Undo();
            Assert.Equal(new IShape[] { a, c }, shapes);
            service.Undo();

            Assert.Equal(new IShape[] { a, b, c }, shapes);
        }
    }
}
