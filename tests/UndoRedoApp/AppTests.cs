using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using CommonLightweightUtils.Memento;
using UndoRedo.App.Commands;
using UndoRedo.App.MouseInteraction;
using UndoRedo.App.ServiceInteraction;
using UndoRedo.Core.Engine;
using UndoRedo.Core.Extensions;
using VevaInterfaces;
using Xunit;

namespace Tests.UndoRedoApp
{
    public class AppTests
    {
        /// <summary>
        /// Moves one point and logs the calls it gets.
        /// </summary>
        private sealed class PointMover : IMoveLogic, IOriginator<IImmutableList<Point>>
        {
            public Point Position { get; set; }

            public List<string> Calls { get; } = new List<string>();

            public void Start(Point p) => Calls.Add("Start");

            public void Move(Point targetPoint)
            {
                Calls.Add("Move");
                Position = targetPoint;
            }

            public void Stop() => Calls.Add("Stop");

            public void Cancel() => Calls.Add("Cancel");

            public IImmutableList<Point> GetMemento() => ImmutableList.Create(Position);

            public void RestoreFromMemento(IImmutableList<Point> memento) => Position = memento[0];
        }

        [Fact]
        public void One_move_is_one_undo_step_named_after_its_target()
        {
            var service = new UndoService();
            var mover = new PointMover { Position = new Point(1, 1) };
            var move = new UndoableMoveLogic<PointMover>(service, mover, mover);

            move.Start(new Point(1, 1));
            move.Move(new Point(2, 2));
            move.Move(new Point(3, 4));
            move.Stop();

            Assert.Equal(new[] { "Move element to: 3,4" }, service.UndoActions);
            service.Undo();
            Assert.Equal(new Point(1, 1), mover.Position);
            service.Redo();
            Assert.Equal(new Point(3, 4), mover.Position);
        }

        [Fact]
        public void Stop_is_handed_on_to_the_wrapped_move_logic()
        {
            var mover = new PointMover();
            var move = new UndoableMoveLogic<PointMover>(new UndoService(), mover, mover);

            move.Start(new Point());
            move.Move(new Point(1, 0));
            move.Stop();

            Assert.Equal(new[] { "Start", "Move", "Stop" }, mover.Calls);
        }

        [Fact]
        public void Controller_undoes_redoes_and_reports_stack_changes()
        {
            var changes = 0;
            var element = new Tests.UndoRedoCore.Element();
            using (var controller = new UndoRedoController("temp", () => changes++))
            {
                foreach (var value in new[] { 1, 2, 3 })
                {
                    var transaction = controller.UndoService.StartTransaction("set " + value, element);
                    controller.UndoService.ExecuteUndoableAction("Value", element, element.Value, value, v => element.Value = v);
                    transaction.Commit();
                }

                controller.Undo();
                Assert.Equal(2, element.Value);
                Assert.True(controller.CanUndo() && controller.CanRedo());
                controller.BulkUndo(2);
                controller.BulkRedo(2);
                controller.Redo();
                Assert.Equal(3, element.Value);
                Assert.Equal(new[] { "set 3", "set 2", "set 1" }, controller.UndoAll());
                Assert.Equal(0, element.Value);
            }

            Assert.Equal(8, changes);
        }

        [Fact]
        public void Named_command_executes_and_announces_changes()
        {
            var executed = new List<object>();
            var command = new NamedCommand("Save", executed.Add, parameter => parameter != null);
            var announced = new List<string>();
            command.CanExecuteChanged += (s, e) => announced.Add("CanExecute");
            command.PropertyChanged += (s, e) => announced.Add(e.PropertyName);

            command.Execute("file");
            command.RaiseCommandChanged();

            Assert.Equal("Save", command.CommandName);
            Assert.Equal(new object[] { "file" }, executed);
            Assert.False(command.CanExecute(null));
            Assert.Equal(new[] { "CanExecute", "CommandName" }, announced);
        }
    }
}
