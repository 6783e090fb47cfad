using System;
using System.Linq;
using CommonLightweightUtils.Memento;
using UndoRedo.Contracts;
using UndoRedo.Core.Actions;
using UndoRedo.Core.Extensions;

namespace BriroNo.Adorners
{
    /// <summary>
    /// Records a change of a field's outline as one undo step, from the corners before it to the
    /// corners now. Doing and undoing restore the corners whole and then run afterRestore. A change
    /// that leaves the corners as they were, such as a drag on a locked field, records nothing.
    /// </summary>
    public static class FieldOutlineStep
    {
        public static void RecordOutlineStep<T>(this T originator, ResizeFieldMemento before, string description, IUndoService undoService, Action afterRestore)
            where T : class, IOriginator<ResizeFieldMemento>
        {
            var after = originator.GetMemento();
            if (before.Corners.SequenceEqual(after.Corners))
                return;

            originator.CreateUndoableActionBuilder(
                    doAction => doAction.RestoreFromMemento(after),
                    undoContext => undoContext.RestoreFromMemento(before),
                    finalizationContext => { })
                .WithDescription(description)
                .WithPostDoAction(_ => afterRestore())
                .WithPostUndoAction(_ => afterRestore())
                .Build()
                .ExecuteOn(undoService);
        }
    }
}
