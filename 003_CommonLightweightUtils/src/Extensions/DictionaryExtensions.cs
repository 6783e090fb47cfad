/*
 * Adds upsert and conditional-removal helpers to Dictionary<TKey,TValue>, each deciding its branch
 * with a single TryGetValue lookup.
 */
using System;
using System.Collections.Generic;

namespace CommonLightweightUtils.Extensions
{
    public static class DictionaryExtensions
    {
        public static TValue AddOrUpdate<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key,
            Func<TKey, TValue> addValueFactory, Func<TKey, TValue, TValue> updateValueFactory)
        {
            // For an existing key, the update factory receives the old value and its result
            // replaces it; the add factory is not called.
            if (dictionary.TryGetValue(key, out TValue oldValue))
            {
                TValue newValue = updateValueFactory(key, oldValue);
                dictionary[key] = newValue;
                return newValue;
            }

            TValue value = addValueFactory(key);
            dictionary.Add(key, value);

            return value;
        }

        public static bool TryRemoveConditionally<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key,
            Func<TKey, TValue, bool> removeConditionFunc)
        {
            // A missing key throws KeyNotFoundException rather than returning false, so a false
            // result means the condition rejected the entry.
            if (!dictionary.TryGetValue(key, out TValue value))
            {
                throw new KeyNotFoundException();
            }

            return removeConditionFunc(key, value) && dictionary.Remove(key);
        }
    }
}
