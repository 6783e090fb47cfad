/*
 * Carries a payload as an undo-affected element and lets its owner switch the disposal step on and
 * off. The finalization action given at construction stays fixed, and a second field holds either
 * that action or null; Dispose invokes whatever the second field holds.
 */
using System;
using CommonLightweightUtils.Payload;
using UndoRedo.Contracts;

namespace UndoRedo.Core.Additional
{
    public class UndoAffectedElementDecorator<T> : IUndoAffectedElement, IHavePayload<T>
    {
        private readonly Action _suggestedFinalizationAction;

        private Action _actualFinalizationAction;

        public UndoAffectedElementDecorator(T payload) : this(payload, null) { }

        public UndoAffectedElementDecorator(T payload, Action suggestedFinalizationAction)
        {
            this.Payload = payload;
            this._suggestedFinalizationAction = suggestedFinalizationAction;
            this._actualFinalizationAction = this._suggestedFinalizationAction;
        }

        public T Payload { get; }

        public void EnableDispose()
        {
            this._actualFinalizationAction = this._suggestedFinalizationAction;
        }

        public void DisableDispose()
        {
            this._actualFinalizationAction = null;
        }

        /// <summary>
        /// Does nothing when disposal is disabled or no action was given; otherwise it runs the
        /// action again on every call.
        /// </summary>
        public void Dispose()
        {
            this._actualFinalizationAction?.Invoke();
        }
    }
}
