/*
 * Maps a key type to a parameterless creation delegate held in a ConcurrentDictionary. Rules are
 * registered once per key type. Creation looks the type up and casts the delegate's object result,
 * so a rule registered under one type can produce another.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace CommonLightweightUtils.Factories
{
    public class GenericFactory : IDisposable
    {
        private readonly ConcurrentDictionary<Type, GenericFactoryRule> _factoryRules = 
            new ConcurrentDictionary<Type, GenericFactoryRule>();

        public void Dispose()
        {
            _factoryRules.Clear();
        }

        public GenericFactory RegisterFactoryRule<TResult>(Func<TResult> factoryRule)
            where TResult : class
        {
            return RegisterFactoryRule<TResult, TResult>(factoryRule);
        }

        public GenericFactory RegisterFactoryRule<TType, TResult>(Func<TResult> factoryRule)
            where TResult : class
        {
            Type type = typeof(TType);

            // TryAdd rejects a second rule for the same key type, so a duplicate registration
            // throws InvalidOperationException instead of overwriting the first rule.
            if (!_factoryRules.TryAdd(type, () => factoryRule()))
            {
                throw new InvalidOperationException($"The factory rule for type '{type.Name}' was already registered.");
            }

            return this;
        }

        public TResult CreateOfType<TType, TResult>()
        {
            Type type = typeof(TType);

            if(!_factoryRules.TryGetValue(type, out var factoryRule))
            {
                throw new KeyNotFoundException($"The factory rule for type '{type.Name}' was not found.");
            }

            // The cast to TResult is checked at call time. Asking for a type that the rule's
            // result cannot be cast to throws InvalidCastException.
            return (TResult)factoryRule();
        }

        public TType TryCreateOfType<TType>()
        {
            Type type = typeof(TType);

            if (!_factoryRules.TryGetValue(type, out var factoryRule))
            {
                // An unregistered type yields default, which is null for classes, instead of
                // throwing as CreateOfType does.
                return default(TType);
            }

            return (TType)factoryRule();
        }

        public TResult TryCreateOfType<TResult>(Type factoryType)
        {
            if (!_factoryRules.TryGetValue(factoryType, out var factoryRule))
            {
                return default(TResult);
            }

            return (TResult)factoryRule();
        }

        private delegate object GenericFactoryRule();
    }
}
