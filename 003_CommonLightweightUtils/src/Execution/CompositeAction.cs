/*
 * Calls each stored action on one argument, in constructor order; an exception from one action
 * stops the rest.
 */
using System;

namespace CommonLightweightUtils.Execution
{
    public class CompositeAction<T>
    {
        readonly Action<T>[] _actions;

        public CompositeAction(params Action<T>[] actions)
        {
            _actions = actions;
        }

        public void Execute(T instance)
        {
            foreach (var action in _actions)
            {
                action(instance);
            }
        }
    }
}
