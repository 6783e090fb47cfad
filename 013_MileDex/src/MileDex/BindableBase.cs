#region

using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using CommonLightweightUtils.Extensions;
using CommonLightweightUtils.PropertyAccessor;
using CommonLightweightUtils.PropertyChanged;

#endregion

namespace MileDex {
    /// <summary>
    ///     Provides convenient NotifyPropertyChanged implementation pattern originally found in Caliburn's framwork. It
    ///     simplifies implementation and eliminates the need of hardcoded strings which are refactor unfriendly.
    /// </summary>
    /// <remarks>
    ///     Base class to be used by view models in the view model first pattern.
    /// </remarks>
    public abstract class BindableBase : INotifyPropertyChanged {
        /// <summary>
        ///     Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Checks if a property already matches a desired value.  Sets the property and
        ///     notifies listeners only when necessary.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="storage">Reference to a property with both getter and setter.</param>
        /// <param name="newValue">Desired value for the property.</param>
        /// <param name="propertyName">Name of the property used to notify listeners.</param>
        /// <returns>
        ///     True if the value was changed, false if the existing value matched the
        ///     desired value.
        /// </returns>
        protected bool SetPropertyAndNotifyIfChanged<T>(ref T storage, T newValue,
                                                        [CallerMemberName] string propertyName = null) {
            return InternalSetPropertyAndNotifyIfChanged(ref storage, newValue, propertyName);
        }

        /// <summary>
        ///     Checks if a property already matches a desired value.  Sets the property and
        ///     notifies listeners only when necessary.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="storage">Reference to a property with both getter and setter.</param>
        /// <param name="newValue">Desired value for the property.</param>
        /// <param name="propertyNamesToNotifyAfterChange">Names of the properties that are dependants of the current property. Used to notify listeners.</param>
        /// <returns>
        ///     True if the value was changed, false if the existing value matched the
        ///     desired value.
        /// </returns>
        protected bool SetPropertyAndNotifyIfChanged<T>(ref T storage, T newValue, params string[] propertyNamesToNotifyAfterChange) {
            // The first name is the changed property and is the only one sent with old and new
            // values. An empty array makes First throw before anything is stored, and a null array
            // throws as well.
            var isChanged = InternalSetPropertyAndNotifyIfChanged(ref storage, newValue,
                                                                  propertyNamesToNotifyAfterChange.First());
            if (!isChanged) {
                return false;
            }

            // Skip the first name because it was already announced. Dependants get a plain notice
            // without values, and only after a real change.
            foreach (var propertyName in propertyNamesToNotifyAfterChange.Skip(1)) {
                RaisePropertyChanged(propertyName);
            }

            return true;
        }

        private bool InternalSetPropertyAndNotifyIfChanged<T>(ref T storage, T newValue,
                                                              string propertyName) {
            // The static Equals treats two nulls as equal and otherwise uses the type's own
            // Equals, so an equal but distinct object is neither stored nor announced.
            if (Equals(storage, newValue)) {
                return false;
            }

            // Keep the old value before overwriting it so the event can carry it.
            var oldValue = storage;

            // Store the value before raising the event so handlers that read the property see the
            // new value.
            storage = newValue;

#pragma warning disable CC0011 // Null Check - This method or call is being flagged by CodeCracker for returning or accepting a null value or parameter.
            // The arguments derive from PropertyChangedEventArgs, so plain bindings work and
            // handlers can cast them to read the old and new values.
            PropertyChanged?.Invoke(this,
                                    new PropertyValueChangedEventArgs<T>(propertyName, oldValue,
                                                                         newValue));
#pragma warning restore CC0011 // Null Check - This method or call is being flagged by CodeCracker for returning or accepting a null value or parameter.

            return true;
        }

        public bool SetProperty<T>(PropertyAccessor<T> backingFieldAccessor,
                                   T newValue,
                                   [CallerMemberName] string propertyName = null) {
            // The delegate is passed as it is, so it is null when no handler is attached.
            return PropertyChanged.RaiseIfPropertyChanged(this, backingFieldAccessor, newValue,
                                                          propertyName);
        }

        /// <summary>
        ///     Checks if a property already matches a desired value.  Sets the property and
        ///     notifies listeners only when necessary.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="storage">Reference to a property with both getter and setter.</param>
        /// <param name="newValue">Desired value for the property.</param>
        /// <param name="propertyName">Name of the property used to notify listeners.</param>
        /// <returns>
        ///     True if the value was changed, false if the existing value matched the
        ///     desired value.
        /// </returns>
        protected bool SetProperty<T>(ref T storage, T newValue, [CallerMemberName] string propertyName = null) {
            // These rules match InternalSetPropertyAndNotifyIfChanged, so keep both in step.
            if (Equals(storage, newValue)) {
                return false;
            }

            var oldValue = storage;

            storage = newValue;

#pragma warning disable CC0011 // Null Check - This method or call is being flagged by CodeCracker for returning or accepting a null value or parameter.
            PropertyChanged?.Invoke(this,
                                    new PropertyValueChangedEventArgs<T>(propertyName, oldValue,
                                                                         newValue));
#pragma warning restore CC0011 // Null Check - This method or call is being flagged by CodeCracker for returning or accepting a null value or parameter.

            return true;
        }

        /// <summary>
        /// Without an argument, the caller's member name is used. In WPF, a null or empty name
        /// means all properties changed.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) {
            // ReSharper disable once ExplicitCallerInfoArgument
#pragma warning disable CC0011 // Null Check - This method or call is being flagged by CodeCracker for returning or accepting a null value or parameter.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
#pragma warning restore CC0011 // Null Check - This method or call is being flagged by CodeCracker for returning or accepting a null value or parameter.
        }

        /// <summary>
        /// Each name raises its own event, in array order. A single name or no argument binds to
        /// the single-name overload instead.
        /// </summary>
        protected void RaisePropertyChanged(params string[] propertyNames) {
            foreach (var property in propertyNames) {
                RaisePropertyChanged(property);
            }
        }
    }
}
