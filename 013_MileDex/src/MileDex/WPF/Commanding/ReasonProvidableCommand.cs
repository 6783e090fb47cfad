/*
 * Implements a parameterless command whose availability comes with reasons. Execute runs the
 * stored delegate. CanExecute calls the provider and copies its CanExecuteInfo results into the
 * observable CanExecuteInfos collection when they differ from the stored ones. It answers true
 * only when every entry allows execution. The object-typed overrides used by WPF ignore their
 * parameter and forward to these methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using CommonLightweightUtils.Collections.OptimizedObservableCollection;
using CommonLightweightUtils.Comparer;
using CommonLightweightUtils.Dispose;
using CommonLightweightUtils.Extensions;

namespace MileDex.WPF.Commanding
{
    // ReSharper disable once RedundantExtendsListEntry
    public class ReasonProvidableCommand : DelegateCommandBase, IReasonProvidableCommand
    {
        #region Fields

        private readonly OptimizedObservableCollection<CanExecuteInfo> _canExecuteInfos = new OptimizedObservableCollection<CanExecuteInfo>();
        private readonly ICollection<IDisposable> _subscriptions = new ReversedCompositeDisposable();
        private readonly CommandExecutionInfosProvider _commandExecutionInfosProvider;
        private readonly ExecuteDelegate _executeDelegate;

        #endregion

        #region Constructors

        /// <summary>
        /// Defaults to a no-op action and an empty info sequence, so CanExecute always answers true
        /// and CanExecuteInfos stays empty.
        /// </summary>
        public ReasonProvidableCommand() : this((ExecuteDelegate) (() => { }), (CommandExecutionInfosProvider) (Enumerable.Empty<CanExecuteInfo>))
        {
        }

        /// <summary>
        /// Wraps a single-info provider in a one-element sequence; because the iterator is lazy,
        /// the provider runs again on every CanExecute call.
        /// </summary>
        public ReasonProvidableCommand(ExecuteDelegate executeDelegate, CommandExecutionInfoProvider commandExecutionInfoProvider) : this(executeDelegate, (CommandExecutionInfosProvider)(() => InternalConvertToEnumerable(commandExecutionInfoProvider)))
        {
        }

        public ReasonProvidableCommand(ExecuteDelegate executeDelegate, CommandExecutionInfosProvider commandExecutionInfosProvider)
        {
            // Both delegates are required; a null in either throws ArgumentNullException.
            if (executeDelegate == null || commandExecutionInfosProvider == null)
                throw new ArgumentNullException(nameof(executeDelegate), "Neither the executeMethod nor the canExecuteMethod delegates can be null.");

            //NOTE - allow not supporting CanExecute (empty mapping)

            _executeDelegate = executeDelegate;
            _commandExecutionInfosProvider = commandExecutionInfosProvider;
        }

        #endregion

        #region Public Properties

        public ObservableCollection<CanExecuteInfo> CanExecuteInfos
        {
            get { return _canExecuteInfos; }
        }

        #endregion

        #region Helpers

        private static IEnumerable<CanExecuteInfo> InternalConvertToEnumerable(CommandExecutionInfoProvider commandExecutionInfoProvider)
        {
            yield return commandExecutionInfoProvider();
        }

        #endregion

        #region Methods

        public void Execute()
        {
            _executeDelegate();
        }

        public bool CanExecute()
        {
            try
            {
                // Materialized once so the provider runs a single time per call and the same list
                // serves both the comparison and the copy.
                var currentCanExecutionValues = _commandExecutionInfosProvider().ToList();
                // Entries are compared by CanExecute and Reason through ReasonEqualityComparer;
                // when the sequences match, the collection is left untouched and raises no change
                // notifications.
                if (!_canExecuteInfos.SequenceEqual(currentCanExecutionValues, ReasonEqualityComparer))
                {
                    //NOTE - smart set, do not set directly
                    _canExecuteInfos.Clear();
                    _canExecuteInfos.AddRange(currentCanExecutionValues);
                }

                // All over an empty collection is true, so a provider that returns nothing allows
                // execution.
                return _canExecuteInfos.All(info => info.CanExecute);
            }
            catch (Exception exception)
            {
                // A throwing provider is logged and treated as not executable instead of letting
                // the exception escape the availability query.
                Logger.WriteError(exception);
                return false;
            }
        }

        protected override void Execute(object parameter)
        {
            Execute();
        }

        protected override bool CanExecute(object parameter)
        {
            return CanExecute();
        }

        public void ObservesProperty<T>(Expression<Func<T>> propertyExpression)
        {
            this.ObservesPropertyInternal(propertyExpression);
        }

        #region Dispose

        public void Dispose()
        {
            _subscriptions.Dispose();
        }

        #endregion

        #endregion

        #region Nested

        public delegate void ExecuteDelegate();

        public delegate IEnumerable<CanExecuteInfo> CommandExecutionInfosProvider();

        public delegate CanExecuteInfo CommandExecutionInfoProvider();

        #endregion

        #region Textual content

        #region Static members

        /// <summary>
        /// Two infos are equal when their CanExecute flags match and ObjectCompare.AreObjectsEqual
        /// accepts their Reason values.
        /// </summary>
        private static readonly LambdaEqualityComparer<CanExecuteInfo> ReasonEqualityComparer = new LambdaEqualityComparer<CanExecuteInfo>((first, second) => first.CanExecute == second.CanExecute && ObjectCompare.AreObjectsEqual(first.Reason, second.Reason));

        #endregion

        #endregion
    }
}
