using System;
using System.Collections.Generic;
using UndoRedo.Contracts;
using UndoRedo.Core.Engine;
using UndoRedo.Core.Engine.Deferred;
using UndoRedo.Core.Extensions;
using Xunit;

namespace Tests.UndoRedoCore
{
    public class UndoServiceTests
    {
        private static void Set(IUndoService service, Element element, int value, string title)
        {
            var transaction = service.StartTransaction(title, element);
            service.ExecuteUndoableAction("Value", element, element.Value, value, v => element.Value = v);
            transaction.Commit();
        }

        [Fact]
        public void Undo_service_keeps_history_of_committed_transactions()
        {
            var service = new UndoService();
            var element = new Element();
            Set(service, element, 1, "one");
            Set(service, element, 2, "two");
            Set(service, element, 3, "three");

            Assert.Equal(new[] { "three", "two", "one" }, service.UndoActions);
            Assert.Equal("three", service.Undo());
            Assert.Equal(2, element.Value);
            Assert.Equal("three", service.Redo());
            Assert.Equal(new[] { "three", "two" }, service.BulkUndo(2));
            Assert.Equal(1, element.Value);
            service.BulkRedo(1);
            Assert.Equal(2, element.Value);
            Assert.Equal(new[] { "two", "one" }, service.UndoAll());
            Assert.Equal((0, false, true), (element.Value, service.CanUndo, service.CanRedo));

            Set(service, element, 7, "new branch");
            Assert.False(service.CanRedo);
        }

        [Fact]
        public void A_failed_redo_undoes_only_the_actions_it_redid()
        {
            var service = new UndoService();
            var element = new Element();
            var log = new List<string>();
            var failOnRedo = false;
            var transaction = service.StartTransaction("three steps", element);
            service.Execute(new LoggingAction("a", log));
            service.ExecuteUndoableAction("Value", element, 0, 1, v => element.Value = failOnRedo && v == 1 ? throw new InvalidOperationException() : v);
            service.Execute(new LoggingAction("c", log));
            transaction.Commit();
            service.Undo();
            log.Clear();
            failOnRedo = true;

            Assert.Throws<InvalidOperationException>(() => service.Redo());
            Assert.Equal(new[] { "do a", "undo a" }, log);
        }

        [Fact]
        public void Transactions_roll_back_and_nest_innermost_first()
        {
            var service = new UndoService();
            var element = new Element();
            var rolledBack = service.StartTransaction("rolled back", element);
            service.ExecuteUndoableAction("Value", element, 0, 9, v => element.Value = v);
            rolledBack.Rollback();

            var outer = service.StartTransaction("outer", element);
            var inner = service.StartTransaction("inner", element);
            Assert.Throws<InvalidOperationException>(() => service.Undo());
            service.ExecuteUndoableAction("Value", element, 0, 4, v => element.Value = v);
            Assert.Throws<InvalidOperationException>(() => outer.Commit());
            Assert.Throws<ArgumentException>(() => service.StartTransaction("no element"));

            Assert.Equal(4, element.Value);
            Assert.False(inner.IsEmpty);
            Assert.True(outer.IsEmpty);

            // The refused commit left the outer transaction open.
            inner.Commit();
            outer.Commit();
            service.Undo();
            Assert.Equal(0, element.Value);
        }

        [Fact]
        public void Nested_commit_joins_the_enclosing_transaction()
        {
            var service = new UndoService();
            var element = new Element();
            var changes = 0;
            service.UndoRedoStackChanged += (sender, e) => changes++;
            var outer = service.StartTransaction("outer", element);
            service.ExecuteUndoableAction("Value", element, 0, 1, v => element.Value = v);
            Set(service, element, 2, "inner");
            Assert.Equal((0, false), (changes, service.CanUndo));
            outer.Commit();

            Assert.Equal(1, changes);
            Assert.Equal(new[] { "outer" }, service.UndoActions);
            service.Undo();
            Assert.Equal(0, element.Value);
            service.Redo();
            Assert.Equal(2, element.Value);

            var rolledBack = service.StartTransaction("rolled back", element);
            Set(service, element, 3, "inner of rolled back");
            rolledBack.Rollback();
            Assert.Equal(2, element.Value);
            Assert.Equal(new[] { "outer" }, service.UndoActions);
            service.Undo();
            Assert.Equal(0, element.Value);
        }

        [Fact]
        public void Auto_transaction_rolls_back_unless_commit_was_suggested()
        {
            var service = new UndoService();
            var element = new Element();
            using (service.StartAutoTransaction("dropped", element))
                service.ExecuteUndoableAction("Value", element, 0, 5, v => element.Value = v);
            Assert.Equal(0, element.Value);

            using (var transaction = service.StartAutoTransaction("kept", element))
            {
                service.ExecuteUndoableAction("Value", element, 0, 6, v => element.Value = v);
                transaction.SuggestAutoCommit();
            }

            Assert.Equal(6, element.Value);
            Assert.Equal(new[] { "kept" }, service.UndoActions);
        }

        [Fact]
        public void Deferred_service_records_repeated_changes_as_one_step()
        {
            var inner = new UndoService();
            var deferred = new DeferredUndoService(inner);
            var element = new Element();
            var doCount = 0;
            using (var transaction = deferred.StartAutoTransaction("drag", element))
            {
                deferred.ExecuteUndoableAction("Value", element, 0, 1, v => { doCount++; element.Value = v; });
                deferred.ExecuteUndoableAction("Value", element, 1, 2, v => { doCount++; element.Value = v; });
                transaction.SuggestAutoCommit();
            }

            Assert.Equal((2, 2), (element.Value, doCount));
            Assert.Equal(new[] { "drag" }, inner.UndoActions);
            inner.Undo();
            Assert.Equal(0, element.Value);
            inner.Redo();
            Assert.Equal(2, element.Value);
        }

        [Fact]
        public void Deferred_actions_are_handed_on_once()
        {
            var inner = new UndoService();
            var deferred = new DeferredUndoService(inner);
            var element = new Element();
            var log = new List<string>();
            var first = deferred.StartTransaction("first", element);
            deferred.Execute(new LoggingAction("a", log));
            first.Commit();
            var second = deferred.StartTransaction("second", element);
            deferred.Execute(new LoggingAction("b", log));
            second.Commit();

            Assert.Equal(new[] { "do a", "do b" }, log);
            Assert.Equal(2, inner.UndoActions.Count);
        }
    }
}
