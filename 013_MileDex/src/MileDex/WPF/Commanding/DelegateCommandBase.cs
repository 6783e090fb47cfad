using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace MileDex.WPF.Commanding
{
    /// <summary>
    /// Base of the delegate commands: ICommand over the derived class's Execute and CanExecute,
    /// and CanExecuteChanged raised on request or when an observed property changes.
    /// </summary>
    public abstract class DelegateCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged;

        void ICommand.Execute(object parameter) => Execute(parameter);

        bool ICommand.CanExecute(object parameter) => CanExecute(parameter);

        protected abstract void Execute(object parameter);

        protected abstract bool CanExecute(object parameter);

        protected virtual void OnCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged();
        }

        /// <summary>
        /// Raises CanExecuteChanged whenever the property in <c>() => owner.Property</c> changes;
        /// the owner must implement INotifyPropertyChanged.
        /// </summary>
        protected internal void ObservesPropertyInternal<T>(Expression<Func<T>> propertyExpression)
        {
            var body = propertyExpression.Body is UnaryExpression unary ? unary.Operand : propertyExpression.Body;
            if (!(body is MemberExpression member) || member.Expression == null)
                throw new ArgumentException("The expression must name a property of an object: () => owner.Property", nameof(propertyExpression));

            var owner = Expression.Lambda<Func<object>>(Expression.Convert(member.Expression, typeof(object))).Compile()();
            if (!(owner is INotifyPropertyChanged notifyingOwner))
                throw new ArgumentException("The property's owner does not implement INotifyPropertyChanged.", nameof(propertyExpression));

            var propertyName = member.Member.Name;
            notifyingOwner.PropertyChanged += (sender, args) =>
            {
                if (string.IsNullOrEmpty(args.PropertyName) || args.PropertyName == propertyName)
                    OnCanExecuteChanged();
            };
        }
    }
}
