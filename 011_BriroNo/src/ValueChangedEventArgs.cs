/*
 * Defines event data holding a value's previous and new state, plus the matching handler delegate.
 */
using System;
using System.Windows;
using MileDex;

namespace BriroNo
{
    /// <summary>
    /// Carries the old and new value of a change, raised as a routed event.
    /// </summary>
    public sealed class ValueChangedEventArgs<TValue> : RoutedEventArgs
    {
        /// <summary>
        /// Leaves both values at their defaults; the public setters let them be filled in
        /// afterwards.
        /// </summary>
        [Justification(Reason.Serialization)]
        public ValueChangedEventArgs()
        { }

        public ValueChangedEventArgs(TValue previousValue, TValue newValue)
        {
            PreviousValue = previousValue;
            NewValue = newValue;
        }

        /// <summary>
        /// Also ties the data to a routed event through the base constructor.
        /// </summary>
        public ValueChangedEventArgs(RoutedEvent routedEvent, TValue previousValue, TValue newValue) : base(routedEvent)
        {
            PreviousValue = previousValue;
            NewValue = newValue;
        }

        public TValue PreviousValue { get; set; }

        public TValue NewValue { get; set; }
    }

    public delegate void ValueChangedEventHandler<TType>(object sender, ValueChangedEventArgs<TType> args);
}
