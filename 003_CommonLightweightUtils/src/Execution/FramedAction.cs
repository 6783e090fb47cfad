/*
 * Start runs the begin action at once and returns a DisposeHandle built from the end action, so a
 * caller can frame a block with a using statement.
 */
using System;
using CommonLightweightUtils.Dispose;

namespace CommonLightweightUtils.Execution
{
    public class FramedAction
    {
        private readonly Action _beginAction;
        private readonly Action _endAction;

        public FramedAction(Action beginAction, Action endAction)
        {
            _beginAction = beginAction;
            _endAction = endAction;
        }

        public IDisposable Start()
        {
            _beginAction();
            return new DisposeHandle(_endAction);
        }
    }
}
