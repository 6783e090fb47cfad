/*
 * Turns one or more revertable deployment logics into an UndoableDeploymentActionBuilder whose
 * context is an immutable list of them. Each phase walks the list in order: init calls
 * PerformInitialDeployment, do calls ReDeploy, undo calls RevertDeployment, and finalization
 * disposes the logics that implement IDisposable. The single-logic overload wraps its argument in
 * a one-element sequence and delegates.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using CommonLightweightUtils.Deployment;
using CommonLightweightUtils.Extensions;
using UndoRedo.Core.Actions;

namespace UndoRedo.Core.Extensions
{
	public static class RevertableDeploymentLogicExtensions
	{
		public static UndoableDeploymentActionBuilder<IImmutableList<IRevertableDeploymentLogic>> ProvideUndoableDeployment(this IRevertableDeploymentLogic revertableDeploymentLogic)
		{
			if (revertableDeploymentLogic == null) throw new ArgumentNullException(nameof(revertableDeploymentLogic));
			return revertableDeploymentLogic.ToEnumerable().ProvideUndoableDeployment();
		}

		public static UndoableDeploymentActionBuilder<IImmutableList<IRevertableDeploymentLogic>> ProvideUndoableDeployment(this IEnumerable<IRevertableDeploymentLogic> revertableDeploymentLogics)
		{
			if (revertableDeploymentLogics == null) throw new ArgumentNullException(nameof(revertableDeploymentLogics));

			// An argument that is already an IImmutableList is used as is; any other sequence is
			// copied once into an immutable list.
			var deploymentScope = revertableDeploymentLogics as IImmutableList<IRevertableDeploymentLogic>
				?? revertableDeploymentLogics.ToImmutableList();

			return new UndoableDeploymentActionBuilder<IImmutableList<IRevertableDeploymentLogic>>(
				deploymentScope,
				initScope =>
				{
					foreach (var revertableDeploymentLogic in initScope)
					{
						revertableDeploymentLogic.PerformInitialDeployment();
					}
				},
				doScope =>
				{
					foreach (var revertableDeploymentLogic in doScope)
					{
						revertableDeploymentLogic.ReDeploy();
					}
				},
				undoScope =>
				{
					// Undo runs in the same list order as do, not in reverse.
					foreach (var revertableDeploymentLogic in undoScope)
					{
						revertableDeploymentLogic.RevertDeployment();
					}
				},
				finalizeScope =>
				{
					foreach (var obj in finalizeScope.OfType<IDisposable>())
					{
						FinalizeItem(obj);						
					}
				});
		}

		private static void FinalizeItem<T>(T item)
		{
			(item as IDisposable)?.Dispose();
		}
	}
}
