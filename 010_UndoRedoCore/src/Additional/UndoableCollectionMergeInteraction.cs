/*
 * Swaps a set of items into a collection and back. The constructor records which items already
 * present match the incoming ones, Merge replaces those with the incoming items, and RevertMerge
 * reverses both steps.
 */
using System.Collections.Generic;
using System.Linq;
using CommonLightweightUtils.Collections;
using System.Collections.Immutable;

namespace UndoRedo.Core.Additional
{
    public class UndoableCollectionMergeInteraction<T> where T : class
    {
        public UndoableCollectionMergeInteraction(IUniformedCollection<T> collection, IImmutableList<T> itemsToMerge, IEqualityComparer<T> equalityComparer)
        {
            var mergeItemsHashSet = itemsToMerge.ToImmutableHashSet(equalityComparer);

            this.ItemsToMerge = itemsToMerge;
            this.Collection = collection;
            // Matches are taken once, at construction, using the given comparer. E.g. collection
            // {a, b, c} and merge items {b2, d}, with b2 equal to b, give ItemsToSave {b}, so
            // Merge passes {b} to RemoveRange and {b2, d} to AddRange.
            this.ItemsToSave = collection.Where(a => mergeItemsHashSet.Contains(a, equalityComparer)).ToImmutableList();
        }

        public IUniformedCollection<T> Collection { get; }

        public IImmutableList<T> ItemsToSave { get; }

        public IImmutableList<T> ItemsToMerge;

        public void Merge()
        {
            this.Collection.RemoveRange(ItemsToSave);
            this.Collection.AddRange(ItemsToMerge);
        }

        public void RevertMerge()
        {
            this.Collection.RemoveRange(ItemsToMerge);
            this.Collection.AddRange(ItemsToSave);
        }
    }
}
