using System.Collections.Generic;
using System.Collections.Immutable;
using CommonLightweightUtils.Memento;
using CommonLightweightUtils.PropertyAccessor;
using UndoRedo.Core.Actions;
using UndoRedo.Core.Additional;
using UndoRedo.Core.Engine;
using UndoRedo.Core.Extensions;
using Xunit;

namespace Tests.UndoRedoCore
{
    public class ActionTests
    {
        [Fact]
        public void Unit_bulk_lazy_and_deployment_actions_do_undo_and_finalize()
        {
            var element = new Element();
            var log = new List<string>();
            var unit = new UndoableUnitAction<Element>("unit", element, e => e.Value = 1, e => e.Value = 0, e => log.Add("finalized"));
            unit.Do();
            Assert.Equal(1, element.Value);
            unit.Undo();
            unit.Dispose();
            unit.Dispose();
            unit.Do();

            var elements = new[] { new Element(), new Element() };
            var bulk = new UndoableBulkAction<Element>("bulk", elements, es => { foreach (var e in es) e.Value++; }, es => { foreach (var e in es) e.Value--; });
            bulk.Do();
            Assert.Equal(new[] { 1, 1 }, new[] { elements[0].Value, elements[1].Value });

            var lazy = new LazyUndoableAction(() => new LoggingAction("lazy", log));
            Assert.Equal("lazy", lazy.Description);
            lazy.Do();

            var deployment = new UndoableDeploymentAction<Element>("deploy", element,
                e => log.Add("init"), e => log.Add("redo"), e => log.Add("revert"), e => log.Add("cleanup"));
            deployment.Do();
            deployment.Undo();
            deployment.Do();
            deployment.Dispose();

            Assert.Equal(0, element.Value);
            Assert.Equal(new[] { "finalized", "do lazy", "init", "revert", "redo", "cleanup" }, log);
        }

        [Fact]
        public void Composite_action_undoes_its_children_in_reverse_order()
        {
            var log = new List<string>();
            var composite = new UndoableCompositeAction("both", new LoggingAction("a", log), new LoggingAction("b", log));

            composite.Do();
            composite.Undo();

            Assert.Equal(new[] { "do a", "do b", "undo b", "undo a" }, log);
            Assert.IsType<EmptyUndoableAction>(UndoableActionFactory.CreateUndoableComposeActionOrEmpty("none"));
        }

        [Fact]
        public void Caretaker_action_restores_mementos_of_the_originator()
        {
            var element = new Element { Value = 1 };
            IOriginator<IImmutableList<int>> originator = new PropertyAccessorsOriginator<int>(
                ImmutableList.Create(new PropertyAccessor<int>(() => element.Value, v => element.Value = v)));
            var action = new UndoableCaretakerAction<Element, IImmutableList<int>>("resize", element, e => e.Value = 5, originator);
            var deferred = new DeferredUndoableCaretakerAction<Element, IImmutableList<int>>("move", element,
                ImmutableList.Create(5), ImmutableList.Create(8), originator);

            action.Do();
            action.Undo();
            Assert.Equal(1, element.Value);
            action.Do();
            Assert.Equal(5, element.Value);
            deferred.Do();
            Assert.Equal(8, element.Value);
            deferred.Undo();
            Assert.Equal(5, element.Value);
        }

        [Fact]
        public void Builders_compose_preview_main_and_post_steps()
        {
            var log = new List<string>();
            var element = new Element();
            var action = UndoableActionBuilderFactory.CreateUndoableActionBuilder(element)
                .WithDescription("built")
                .WithPreviewDoAction(e => log.Add("preview do"))
                .WithDoAction(e => log.Add("do"))
                .WithUndoAction(e => log.Add("undo"))
                .WithPostUndoableAction(new LoggingAction("inner", log))
                .Build();
            var shortcut = element.CreateUndoableActionBuilder(e => e.Value = 3, e => e.Value = 0, null).Build();

            action.Do();
            action.Undo();
            shortcut.Do();

            Assert.Equal("built", action.Description);
            Assert.Equal(new[] { "preview do", "do", "do inner", "undo", "undo inner" }, log);
            Assert.Equal(3, element.Value);
        }

        [Fact]
        public void Service_helpers_commit_or_roll_back()
        {
            var service = new UndoService();
            var element = new Element();

            Assert.False(service.ExecuteInTransaction("refused", element, () => { element.Value = 1; return false; }));
            Assert.True(service.ExecuteInTransaction("accepted", element, () =>
            {
                service.ExecuteUndoableAction("Value", element, 0, 2, v => element.Value = v);
                return true;
            }));
            service.ExecuteCommitted(new UndoableUnitAction<Element>("committed", element, e => e.Value = 3, e => e.Value = 2));
            new UndoableUnitAction<Element>("on", element, e => e.Value = 4, e => e.Value = 3).ExecuteOn(service);
            service.ExecuteCommitted(EmptyUndoableAction.Instance);

            Assert.Equal(4, element.Value);
            Assert.Equal(new[] { "on", "committed", "accepted" }, service.UndoActions);
            Assert.Equal("Move element 'abc' ", "Move element '{0}' ".ShortenFormat("abcdef", 3));
        }
    }
}
