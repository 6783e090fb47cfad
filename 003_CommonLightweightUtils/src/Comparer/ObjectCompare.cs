using System;
using System.Collections.Generic;

namespace CommonLightweightUtils.Comparer
{
    public static class ObjectCompare
    {
        /// <summary>
        /// Two nulls are equal; values of different runtime types are not. When the first object is
        /// IComparable, CompareTo must report 0 and Equals must also hold.
        /// </summary>
        public static bool AreObjectsEqual(object firstObject, object secondObject)
        {
            if (firstObject == null && secondObject != null || firstObject != null && secondObject == null
                || firstObject?.GetType() != secondObject?.GetType())
            {
                return false;
            }

            var firstComparable = firstObject as IComparable;

            if (firstComparable != null && firstComparable.CompareTo(secondObject) != 0)
            {
                return false;
            }

            return object.Equals(firstObject, secondObject);
        }
    }
}
