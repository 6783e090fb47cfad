using System;
using System.Linq;
using UndoRedo.Contracts;
using UndoRedo.Core.Actions;

namespace UndoRedo.Core.Extensions
{
    public static class UndoServiceExtensions
    {
        /// <summary>
        /// Ueberladung der Methode ExecuteInTransaction, es wird von einem zu Aendernden Element ausgegangen, im Fehlerfall wird der Commit verworfen
        /// </summary>
        /// <param name="undoService">Der Transaktionsservice</param>
        /// <param name="title">Der Titel der Transaktion</param>
        /// <param name="affectedItem">Das zu aendernde Element</param>
        /// <param name="executeFunc">Die auszufuehrende Funktion</param>
        /// <returns>Wahr wenn erfolgreich, sonst Falsch</returns>
        public static bool ExecuteInTransaction(this IUndoService undoService, string title, IUndoAffectedElement affectedItem, Func<bool> executeFunc)
        {
            // Stays false if executeFunc throws, so the finally block rolls the transaction back
            // and the exception still propagates.
            bool result = false;
            IUndoTransaction transaction = undoService.StartTransaction(title, new IUndoAffectedElement[] { affectedItem });
            try
            {
                result = executeFunc.Invoke();
            }
            finally
            {
                // Commit only on an explicit true result; a false return and an exception both end
                // in Rollback, so the transaction is never left open.
                if (result)
                {
                    transaction.Commit();
                }
                else
                {
                    transaction.Rollback();
                }
            }
            return result;
        }

        /// <summary>
        /// Fuehrt eine Aktion unter Nutzung des Transaktemanagements aus
        /// </summary>
        public static void ExecuteUndoableAction<T, TV>(this IUndoService undoService, string actionIdentifier, T affectedItem, TV oldValue, TV newValue, Action<TV> setAction) where T : IUndoAffectedElement
        {
            // The old and new values are captured once here, so redo always sets newValue and undo
            // always sets oldValue, whatever the property holds at that time.
            undoService.Execute(new UndoableUnitAction<T>(actionIdentifier,
                affectedItem, x =>
                {
                    setAction(newValue);
                }, x =>
                {
                    setAction(oldValue);
                }));
        }


        /// <summary>
        /// Fuehrt eine Aktion unter Nutzung des Transaktemanagements aus
        /// </summary>
        public static void PushUndoableAction<T, TV>(this IUndoService undoService, string actionIdentifier, T affectedItem, TV oldValue, TV newValue, Action<TV> setAction) where T : IUndoAffectedElement
        {
            // Same closures as ExecuteUndoableAction, but handed to Push instead of Execute.
            undoService.Push(new UndoableUnitAction<T>(actionIdentifier,
                affectedItem, x =>
                {
                    setAction(newValue);
                }, x =>
                {
                    setAction(oldValue);
                }));
        }


        /// <summary>
        /// Execute Extension that automatically nests an ExplicitAutoTransaction
        /// </summary>
        public static void ExecuteCommitted(this IUndoService undoService, IUndoableAction undoableAction)
        {
            // An empty action is skipped so that no auto transaction is opened for a change that
            // does nothing.
            if (undoableAction is EmptyUndoableAction)
            {
                return;
            }
            // The transaction takes its title and affected elements from the action itself;
            // disposing it at the end of the using block closes it even if Execute throws.
            using (IAutoTransaction autoTransaction = undoService.StartAutoTransaction(undoableAction.Description, undoableAction.AffectedElements.ToArray()))
            {
                undoService.Execute(undoableAction);
                // Only reached when Execute did not throw, so a failed action never gets a commit
                // suggestion.
                autoTransaction.SuggestAutoCommit();
            }
        }

        /// <summary>
        /// Execute Extension that automatically nests an ExplicitAutoTransaction
        /// </summary>
        public static void ExecuteCommitted(this IUndoService undoService, IUndoableAction undoableAction, IAutoTransaction autoTransaction)
        {
            // The caller owns autoTransaction and its disposal; this overload only runs the action
            // and suggests the commit.
            if (undoableAction is EmptyUndoableAction)
            {
                return;
            }
            undoService.Execute(undoableAction);
            autoTransaction.SuggestAutoCommit();
        }
    }
}
