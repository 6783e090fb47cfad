/*
 * Runs the setup action at once and returns a DisposeHandle that runs the teardown action when it
 * is disposed.
 */
using System;
using CommonLightweightUtils.Dispose;

namespace CommonLightweightUtils.Extensions
{
    public static class ActionExtensions
    {
        public static DisposeHandle ExecuteWithDisposeAction(this Action onExecute, Action onDispose)
        {
            onExecute();
            return new DisposeHandle(onDispose);
        }
    }
}
