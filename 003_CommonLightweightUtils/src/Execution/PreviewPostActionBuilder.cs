/*
 * Builds one Action<T> from up to three optional parts: a preview, a main and a post action. Each
 * part can be set once through its fluent With method. Build keeps only the parts that were set,
 * in preview, main, post order, and combines them only when more than one is present.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CommonLightweightUtils.Execution
{
    public class PreviewPostActionBuilder<T>
    {
        private Action<T> _previewAction;
        private Action<T> _action;
        private Action<T> _postAction;

        public PreviewPostActionBuilder<T> WithPreviewAction(Action<T> previewAction)
        {
            AssertActionIsNotAlreadySet(_previewAction);
            _previewAction = previewAction;
            return this;
        }

        public PreviewPostActionBuilder<T> WithAction(Action<T> action)
        {
            AssertActionIsNotAlreadySet(_action);
            _action = action;
            return this;
        }

        public PreviewPostActionBuilder<T> WithPostAction(Action<T> postAction)
        {
            AssertActionIsNotAlreadySet(_postAction);
            _postAction = postAction;
            return this;
        }

        /// <summary>
        /// CallerMemberName fills callerName with the With method that called, so the message names
        /// the slot that is already taken; passing null leaves the slot unset, so a later call for
        /// it does not throw.
        /// </summary>
        private void AssertActionIsNotAlreadySet(Action<T> action, [CallerMemberName] string callerName = null)
        {
            if (action != null)
                throw new ArgumentException($"The action {callerName} is already in use!");
        }

        public Action<T> Build()
        {
            var availableActions = new[] {_previewAction, _action, _postAction}.Where(action => action != null).ToArray();
            // With no parts set, Build returns a do-nothing action; with exactly one, it returns
            // that delegate itself and skips the CompositeAction wrapper, so setting only
            // WithPostAction gives back the post action as it is.
            return availableActions.Length <= 1
                ? availableActions.FirstOrDefault() ?? (_ => { })
                : new CompositeAction<T>(availableActions).Execute;
        }
    }
}
