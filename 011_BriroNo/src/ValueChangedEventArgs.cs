using System;
using MileDex;

namespace BriroNo
{
    /// <summary>
    /// Carries the old and new value of a change.
    /// </summary>
    public sealed class ValueChangedEventArgs<TValue> : EventArgs
    {
        [Justification(Reason.Serialization)]
        public ValueChangedEventArgs()
        { }

        public ValueChangedEventArgs(TValue previousValue, TValue newValue)
        {
            PreviousValue = previousValue;
            NewValue = newValue;
        }

        public TValue PreviousValue { get; set; }

        public TValue NewValue { get; set; }
    }

    public delegate void ValueChangedEventHandler<TType>(object sender, ValueChangedEventArgs<TType> args);
}
