/*
 * Extension methods for property-change notification. One method writes a backing value through a
 * PropertyAccessor and raises PropertyValueChangedEventArgs carrying both the old and new values.
 * The others attach handlers to an INotifyPropertyChanged and return the DisposeHandle that
 * ActionExtensions.ExecuteWithDisposeAction builds from an add lambda and a remove lambda. The
 * single-property subscription checks by reflection that the property exists and fits T. The
 * name-filtered overloads wrap the caller's callback in a local handler and pass it to the
 * raw-handler overload.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CommonLightweightUtils.Dispose;
using CommonLightweightUtils.PropertyAccessor;
using CommonLightweightUtils.PropertyChanged;
using ImpromptuInterface;
using JetBrains.Annotations;

namespace CommonLightweightUtils.Extensions
{
    public static class PropertyChangedExtensions
    {
        /// <summary>
        /// Writes the field when the value differs and raises only when there are listeners; false
        /// is returned when nothing changed or nobody listens.
        /// </summary>
        public static bool RaiseIfPropertyChanged<T>(
            [CanBeNull] this PropertyChangedEventHandler propertyChangedEventHandler,
            [NotNull] object sender,
            [NotNull] PropertyAccessor<T> backingFieldAccessor,
            T newValue,
            [CallerMemberName] string propertyName = null)
        {
            var oldValue = backingFieldAccessor.Value;
            // Static object.Equals accepts nulls and compares boxed values, so null to null counts
            // as unchanged and returns before any write.
            if (Equals(oldValue, newValue))
                return false;

            // The write happens even when no one listens, so false does not mean the value stayed
            // the same.
            backingFieldAccessor.Value = newValue;
            if (propertyChangedEventHandler == null)
                return false;

            propertyChangedEventHandler(sender, new PropertyValueChangedEventArgs<T>(propertyName, oldValue, newValue));
            return true;
        }

        public static DisposeHandle SubscribeForPropertyValueChange<T>(
            this INotifyPropertyChanged propertyChangedContext,
            Action<T> onPropertyChanged,
            string propertyName)
        {
            if (propertyChangedContext == null)
                throw new ArgumentNullException(nameof(propertyChangedContext));

            if (onPropertyChanged == null)
                throw new ArgumentNullException(nameof(onPropertyChanged));

            var instanceType = propertyChangedContext.GetType();
            // Looked up on the runtime type, so properties declared on a subclass are found.
            var propertyInfo = instanceType.GetProperty(propertyName);

            if (propertyInfo == null)
                throw new PropertyNotFoundException("The specified property '" + propertyName + "' was not found on the passed class instance!");

            // T must be the property type or a base of it: a string property passes with T as
            // object, but an object property fails with T as string.
            if (!typeof(T).IsAssignableFrom(propertyInfo.PropertyType))
                throw new InvalidCastException($"The specified property '{propertyName}' is of type '{propertyInfo.PropertyType}' but you've specified '{typeof(T)}'. They are not compatible!");

            // Both lambdas convert the same local function in the same closure, so the delegates
            // compare equal and -= removes what += added.
            return ActionExtensions.ExecuteWithDisposeAction(() => propertyChangedContext.PropertyChanged += OnPropertyChanged, () => propertyChangedContext.PropertyChanged -= OnPropertyChanged);
            
            void OnPropertyChanged(object o, PropertyChangedEventArgs args)
            {
                // An event raised with a null or empty name, meaning all properties, is ignored
                // here unless propertyName matches it exactly.
                if (args.PropertyName != propertyName)
                    return;

                var genericArgs = args as IPropertyValueChangedEventArgs<T>;
                if (genericArgs != null)
                {
                    onPropertyChanged(genericArgs.NewValue);
                }
                else
                {
                    // The raiser used plain args, so the current value is read by name; the
                    // dynamic cast lets runtime binding convert it to T.
                    onPropertyChanged((dynamic)Impromptu.InvokeGet(propertyChangedContext, propertyName));
                }
            }
        }


        public static DisposeHandle SubscribeForPropertyChanges(
            this INotifyPropertyChanged propertyChangedContext,
            Action onPropertyChanged,
            params string[] propertyNames)
            => SubscribeForPropertyChanges(propertyChangedContext, _ => onPropertyChanged(), propertyNames);

        public static DisposeHandle SubscribeForPropertyChanges(
            this INotifyPropertyChanged propertyChangedContext,
            Action<string> onPropertyChanged,
            params string[] propertyNames)
        {
            if (propertyChangedContext == null)
                throw new ArgumentNullException(nameof(propertyChangedContext));

            if (onPropertyChanged == null)
                throw new ArgumentNullException(nameof(onPropertyChanged));

            // The local function becomes the PropertyChangedEventHandler that the raw overload
            // adds and later removes.
            return SubscribeForPropertyChanges(propertyChangedContext, OnPropertyChanged);

            void OnPropertyChanged(object o, PropertyChangedEventArgs args)
            {
                // Only names in propertyNames reach the callback; with no names given, nothing is
                // forwarded.
                if (args.PropertyName.In(propertyNames))
                    onPropertyChanged(args.PropertyName);
            }
        }

        public static DisposeHandle SubscribeForPropertyChanges(
            this INotifyPropertyChanged propertyChangedContext,
            PropertyChangedEventHandler onPropertyChanged)
        {
            if (propertyChangedContext == null)
                throw new ArgumentNullException(nameof(propertyChangedContext));

            return ActionExtensions.ExecuteWithDisposeAction(
                () => propertyChangedContext.PropertyChanged += onPropertyChanged,
                () => propertyChangedContext.PropertyChanged -= onPropertyChanged);
        }
    }
}
