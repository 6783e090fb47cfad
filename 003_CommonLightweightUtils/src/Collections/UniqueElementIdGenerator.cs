/*
 * Picks identifiers that do not clash with those already used in an existing collection. The
 * caller supplies three delegates: one reads an item's id, one compares two ids, and one builds
 * the i-th candidate from an original id. Both methods first test the original id. On a clash they
 * try candidates for index 0, 1, 2 and so on until one is free. GenerateUniqueNames also remembers
 * the ids it has already handed out, so new items cannot clash with each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonLightweightUtils.Collections
{
    public static class UniqueElementIdGenerator
    {

        /// <summary>
        /// Runs lazily as an iterator, so even the null check below happens only when enumeration
        /// starts. Example with existing id "a", new items "a" and "a", and generator
        /// (k,i)=&gt;k+i: the first item gets "a0"; the second finds "a" and "a0" taken and gets
        /// "a1".
        /// </summary>
        public static IEnumerable<KeyValuePair<T, TIdValue>> GenerateUniqueNames<T, TIdValue>(
                this IEnumerable<T> existingCollection, 
                IdValueSelector<T, TIdValue> idValueSelector, 
                EqualityPredicate<TIdValue> equalityPredicate, 
                UniqueNameGeneratorFunc<TIdValue> generatorFunc,
                params T[] newCollectionItems)
        {
            if (existingCollection == null)
                throw new ArgumentNullException(nameof(existingCollection));
            // Lookups scan this set with equalityPredicate rather than the set's own equality, so
            // the caller's notion of sameness decides every clash.
            var newUniqueNames = new HashSet<TIdValue>();

            // Materialised once so the source is not re-enumerated for every comparison.
            IList<T> existingList = existingCollection as IList<T> ?? existingCollection.ToList();
            foreach (T newCollectionItem in newCollectionItems)
            {
                TIdValue toGenerateForId = idValueSelector(newCollectionItem);
                bool isAlreadyExistent = existingList.Any(colElem => equalityPredicate(idValueSelector(colElem), toGenerateForId));
                bool isAlreadyAdded = newUniqueNames.Any(idVal => equalityPredicate(idVal, toGenerateForId));

                if (!isAlreadyExistent && !isAlreadyAdded)
                {
                    newUniqueNames.Add(toGenerateForId);
                    yield return new KeyValuePair<T, TIdValue>(newCollectionItem, toGenerateForId);
                    continue;
                }

                for (long i = 0; i < long.MaxValue; i++)
                {
                    // Each candidate is built from the item's original id, not from the previous
                    // candidate.
                    TIdValue generatedUniqueId = generatorFunc(idValueSelector(newCollectionItem), i);
                    bool notUnique = existingList.Any(colElem => equalityPredicate(idValueSelector(colElem), generatedUniqueId)) ||
                                     newUniqueNames.Any(idVal => equalityPredicate(idVal, generatedUniqueId));
                    if (!notUnique)
                    {
                        newUniqueNames.Add(generatedUniqueId);
                        yield return new KeyValuePair<T, TIdValue>(newCollectionItem, generatedUniqueId);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the plural version, this runs eagerly and checks only against the source, so
        /// repeated calls with the same suggestion return the same result.
        /// </summary>
        public static TIdValue GenerateUniqueName<T, TIdValue>(this IEnumerable<T> source,
            IdValueSelector<T, TIdValue> idValueSelector, EqualityPredicate<TIdValue> equalityPredicate, 
            UniqueNameGeneratorFunc<TIdValue> generatorFunc, TIdValue suggestedNewIdValue)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            IList<T> existingList = source as IList<T> ?? source.ToList();
            bool isAlreadyExistent =
                existingList.Any(colElem => equalityPredicate(idValueSelector(colElem), suggestedNewIdValue));
            if (!isAlreadyExistent)
                return suggestedNewIdValue;
            for (long i = 0; i < long.MaxValue; i++)
            {
                TIdValue generatedUniqueId = generatorFunc(suggestedNewIdValue, i);
                bool notUnique = existingList.Any(colElem => equalityPredicate(idValueSelector(colElem), generatedUniqueId));
                if (!notUnique)
                    return generatedUniqueId;
            }
            throw new InvalidOperationException($"Cannot generate unique name for '{suggestedNewIdValue}'.");
        }
        

        public delegate TIdValue IdValueSelector<in T, out TIdValue>(T item);

        public delegate bool EqualityPredicate<in TId>(TId item1Id, TId item2Id);

        public delegate TId UniqueNameGeneratorFunc<TId>(TId itemKey, long index);
    }
}
