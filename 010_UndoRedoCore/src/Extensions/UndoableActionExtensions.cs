/*
 * Runs an undoable action through an undo service's ExecuteCommitted after rejecting a null action
 * or service.
 */
using System;
using UndoRedo.Contracts;

namespace UndoRedo.Core.Extensions
{

	public static class UndoableActionExtensions
	{
		public static void ExecuteOn(this IUndoableAction undoableAction, IUndoService undoService)
		{
			if (undoableAction == null) throw new ArgumentNullException(nameof(undoableAction));
			if (undoService == null) throw new ArgumentNullException(nameof(undoService));
			undoService.ExecuteCommitted(undoableAction);
		}
	}
}
