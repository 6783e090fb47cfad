/*
 * Wraps an action as IDisposable; Dispose runs it, then swaps in a no-op so repeated calls do
 * nothing.
 */
using System;

namespace CommonLightweightUtils.Dispose
{
    public class DisposeHandle : IDisposable
    {
        private Action _disposeAction;
        public DisposeHandle(Action disposeAction)
        {
            _disposeAction = disposeAction;
        }
        public void Dispose()
        {
            _disposeAction();
            _disposeAction = () => { };
        }
    }
}
