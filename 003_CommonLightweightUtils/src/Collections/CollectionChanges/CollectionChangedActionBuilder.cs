/*
 * Fills in a CollectionChangedAction fluently: each With method checks that its callback slot is
 * still empty, stores the delegate and returns the same builder so calls can be chained. Build
 * returns the one instance the builder has been filling, not a copy, so later With calls still
 * change an action that has already been handed out.
 */
using System;
using System.Runtime.CompilerServices;

namespace CommonLightweightUtils.Collections.CollectionChanges
{
    public class CollectionChangedActionBuilder<T>
    {
        /// <summary>
        /// Created once per builder; every With call and Build work on this same object.
        /// </summary>
        private readonly CollectionChangedAction<T> _collectionChangedAction =
                new CollectionChangedAction<T>();

        public CollectionChangedActionBuilder<T> WithAddAction(
                CollectionAddDelegate<T> addDelegate)
        {
            AssertActionNotAlreadySet(_collectionChangedAction.AddDelegate);
            _collectionChangedAction.AddDelegate = addDelegate;
            return this;
        }

        public CollectionChangedActionBuilder<T> WithRemoveAction(
                CollectionRemoveDelegate<T> removeDelegate)
        {
            AssertActionNotAlreadySet(_collectionChangedAction.RemoveDelegate);
            _collectionChangedAction.RemoveDelegate = removeDelegate;
            return this;
        }

        public CollectionChangedActionBuilder<T> WithReplaceAction(
                CollectionReplaceDelegate<T> replaceDelegate)
        {
            AssertActionNotAlreadySet(_collectionChangedAction.ReplaceDelegate);
            _collectionChangedAction.ReplaceDelegate = replaceDelegate;
            return this;
        }

        public CollectionChangedActionBuilder<T> WithMoveAction(
                CollectionMoveDelegate<T> moveDelegate)
        {
            AssertActionNotAlreadySet(_collectionChangedAction.MoveDelegate);
            _collectionChangedAction.MoveDelegate = moveDelegate;
            return this;
        }

        public CollectionChangedActionBuilder<T> WithResetAction(
                CollectionResetDelegate<T> resetDelegate)
        {
            AssertActionNotAlreadySet(_collectionChangedAction.ResetDelegate);
            _collectionChangedAction.ResetDelegate = resetDelegate;
            return this;
        }

        /// <summary>
        /// CallerMemberName fills callerName with the calling method's name, so a second
        /// WithAddAction call fails with a message naming WithAddAction. A null delegate counts as
        /// unset: WithAddAction(null) followed by WithAddAction(handler) succeeds.
        /// </summary>
        private void AssertActionNotAlreadySet(
                object collectionChangedDelegate,
                [CallerMemberName] string callerName = null)
        {
            if (collectionChangedDelegate != null)
            {
                throw new ArgumentException(
                        $"The delegate {callerName} is already in use!");
            }
        }

        public CollectionChangedAction<T> Build()
        {
            return _collectionChangedAction;
        }
    }
}
