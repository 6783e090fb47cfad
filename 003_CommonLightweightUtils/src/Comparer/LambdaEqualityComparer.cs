/*
 * Adapts a pair of delegates into an IEqualityComparer<T>, so lambdas can be passed wherever a
 * comparer is expected.
 */
using System.Collections.Generic;

namespace CommonLightweightUtils.Comparer
{
    public class LambdaEqualityComparer<T> : IEqualityComparer<T>
    {
        public delegate bool CompareDelegate(T first, T second);
        public delegate int HashCodeDelegate(T instance);

        private readonly CompareDelegate _compareDelegate;
        private readonly HashCodeDelegate _hashCodeDelegate;


        /// <summary>
        /// Every instance hashes to 0. This keeps hashes consistent with any compare delegate, but
        /// it puts all items in one hash bucket.
        /// </summary>
        public LambdaEqualityComparer(CompareDelegate compareDelegate) : this(compareDelegate, (instance) => 0)
        {
        }


        public LambdaEqualityComparer(CompareDelegate compareDelegate, HashCodeDelegate hashCodeDelegate)
        {
            _compareDelegate = compareDelegate;
            _hashCodeDelegate = hashCodeDelegate;
        }


        public bool Equals(T first, T second)
        {
            return _compareDelegate(first, second);
        }


        public int GetHashCode(T instance)
        {
            return _hashCodeDelegate(instance);
        }
    }
}
