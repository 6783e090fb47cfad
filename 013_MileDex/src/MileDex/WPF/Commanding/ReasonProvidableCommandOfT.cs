/*
 * Implements a command that takes its parameter from a read-only reactive property instead of
 * WPF's command parameter. The constructor subscribes to that property so each new value raises
 * OnCanExecuteChanged, and the subscription is kept in _subscriptions until Dispose. CanExecute
 * asks the provider about the given parameter and refreshes the observable CanExecuteInfos
 * collection only when the reasons differ from the stored ones. It returns true only when every
 * entry allows execution. Execute passes the parameter to the stored delegate.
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
using Reactive.Bindings;

namespace MileDex.WPF.Commanding
{
    public class ReasonProvidableCommand<TCommandParameter> : DelegateCommandBase, IReasonProvidableCommand, IDisposable
    {
        #region Static members

        private static readonly LambdaEqualityComparer<CanExecuteInfo> ReasonEqualityComparer = new LambdaEqualityComparer<CanExecuteInfo>((first, second) => first.CanExecute == second.CanExecute && ObjectCompare.AreObjectsEqual(first.Reason, second.Reason));

        #endregion

        #region Fields

        private readonly IReadOnlyReactiveProperty<TCommandParameter> _reactiveSourceProperty;
        private readonly OptimizedObservableCollection<CanExecuteInfo> _canExecuteReasons = new OptimizedObservableCollection<CanExecuteInfo>();
        private readonly CommandExecutionInfosProvider _commandExecutionInfosProvider;
        private readonly ExecuteDelegate _executeDelegate;
        private readonly ICollection<IDisposable> _subscriptions = new ReversedCompositeDisposable();

        #endregion

        #region Constructors

        /// <summary>
        /// A single-info provider becomes a lazy one-element sequence, so it is invoked with the
        /// current parameter on every CanExecute call.
        /// </summary>
        public ReasonProvidableCommand(IReadOnlyReactiveProperty<TCommandParameter> reactiveSourceProperty, ExecuteDelegate executeDelegate, CommandExecutionInfoProvider commandExecutionInfoProvider)
            : this(reactiveSourceProperty, executeDelegate, commandParameter => InternalConvertToEnumerable(commandExecutionInfoProvider, commandParameter))
        {
        }

        public ReasonProvidableCommand(IReadOnlyReactiveProperty<TCommandParameter> reactiveSourceProperty, ExecuteDelegate executeDelegate, CommandExecutionInfosProvider commandExecutionInfosProviderProvider)
        {
            // The reactive property is checked after the delegates, so a null delegate is reported
            // first even when the property is also null.
            if (executeDelegate == null || commandExecutionInfosProviderProvider == null)
                throw new ArgumentNullException(nameof(executeDelegate), "Neither the executeMethod nor the canExecuteMethod delegates can be null.");

            //NOTE - allow not supporting CanExecute (empty mapping)

            _reactiveSourceProperty = reactiveSourceProperty ?? throw new ArgumentNullException(nameof(reactiveSourceProperty));

            // A new parameter value can change what the provider reports for it, which is why
            // every emission raises the change notification.
            reactiveSourceProperty
                .Subscribe(_ => { OnCanExecuteChanged(); })
                .DisposeWith(_subscriptions);

            _executeDelegate = executeDelegate;
            _commandExecutionInfosProvider = commandExecutionInfosProviderProvider;
        }

        #endregion

        #region Public Properties

        public ObservableCollection<CanExecuteInfo> CanExecuteInfos => _canExecuteReasons;

        #endregion

        #region Helpers

        private static IEnumerable<CanExecuteInfo> InternalConvertToEnumerable(CommandExecutionInfoProvider commandExecutionInfoProvider, TCommandParameter commandParameter)
        {
            yield return commandExecutionInfoProvider(commandParameter);
        }

        #endregion

        #region Methods

        public void Execute(TCommandParameter commandParameter)
        {
            _executeDelegate(commandParameter);
        }

        public bool CanExecute(TCommandParameter commandParameter)
        {
            try
            {
                // Taken as a list once so the provider runs only once per call and its output is
                // both compared and copied.
                var currentCanExecutionValues = _commandExecutionInfosProvider(commandParameter).ToList();
                // Unchanged reasons (same CanExecute flags and Reason values, in the same order)
                // leave the collection alone, so bound views receive no change notifications.
                if (!_canExecuteReasons.SequenceEqual(currentCanExecutionValues, ReasonEqualityComparer))
                {
                    //NOTE - smart set, do not set directly
                    _canExecuteReasons.Clear();
                    _canExecuteReasons.AddRange(currentCanExecutionValues);
                }

                // An empty provider result counts as executable; a thrown exception is logged and
                // counts as not executable.
                return _canExecuteReasons.All(info => info.CanExecute);
            }
            catch (Exception exception)
            {
                Logger.WriteError(exception);
                return false;
            }
        }

        protected override void Execute(object parameter)
        {
            // The WPF parameter is ignored; the current value of the reactive property is used
            // instead, both here and in the availability check below.
            Execute(_reactiveSourceProperty.Value);
        }

        protected override bool CanExecute(object parameter)
        {
            return CanExecute(_reactiveSourceProperty.Value);
        }

        protected ReasonProvidableCommand<TCommandParameter> ObservesProperty<T>(Expression<Func<T>> propertyExpression)
        {
            // Returns this so that several observed properties can be chained onto the command.
            this.ObservesPropertyInternal(propertyExpression);

            return this;
        }

        #region Dispose

        public void Dispose()
        {
            _subscriptions.Dispose();
        }

        #endregion

        #endregion

        #region Nested

        public delegate void ExecuteDelegate(TCommandParameter commandContext);

        public delegate IEnumerable<CanExecuteInfo> CommandExecutionInfosProvider(TCommandParameter commandParameter);

        public delegate CanExecuteInfo CommandExecutionInfoProvider(TCommandParameter commandParameter);

        #endregion
    }
}
