/*
 * Pairs a context object with an action that receives it on Dispose; afterwards the action becomes
 * a no-op and the object is reset to default, so repeat calls do nothing and the reference is
 * dropped.
 */
using System;

namespace CommonLightweightUtils.Dispose
{
    /// <summary>
    /// Dispose可能な型にDisposeの動作を渡すためのラッパークラスです。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DisposeHandle<T> : IDisposable 
    {
        private Action<T> _disposeAction;
        private T _contextObject;

        public DisposeHandle(T contextObject, Action<T> disposeAction)
        {
            _contextObject = contextObject;
            _disposeAction = disposeAction;
        }

        public void Dispose()
        {
            _disposeAction.Invoke(_contextObject);

            _disposeAction = _ => { };
            _contextObject = default(T);
        }
    }
}
