/*
 * Maps a parameter type to a one-argument creation delegate. Rules are registered per parameter
 * type, and the Create and TryCreate methods select a rule by an explicitly given type or by the
 * parameter's own type. They then cast the object result to the requested type.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace CommonLightweightUtils.Factories
{
    public class ParameterizedGenericFactory
    {

        public delegate object GenericFactoryRule(object parameter);

        private readonly ConcurrentDictionary<Type, GenericFactoryRule> _factoryRules =
            new ConcurrentDictionary<Type, GenericFactoryRule>();

        public ParameterizedGenericFactory RegisterFactoryRule<TParameter, TResult>(
            Func<TParameter, TResult> factoryRule)
        {
            Type type = typeof(TParameter);

            // The wrapper casts the object argument back to TParameter, so calling a rule through
            // the Type-based TryCreate with a mismatched parameter throws InvalidCastException.
            if (!_factoryRules.TryAdd(type, (param) => factoryRule((TParameter)param)))
            {
                throw new InvalidOperationException($"The factory rule for type '{type.Name}' was already registered.");
            }

            return this;
        }

        public TResult TryCreate<TParameter, TResult>(TParameter parameter)
        {
            // Lookup uses the runtime type, so a rule registered for Animal is not found for a Dog
            // argument. A null argument falls back to TParameter.
            Type type = parameter == null ? typeof(TParameter) : parameter.GetType();

            if (_factoryRules.TryGetValue(type, out var factoryRule))
            {
                return (TResult)factoryRule(parameter);
            }

            return default(TResult);
        }

        public TResult TryCreate<TResult>(Type factoryType, object parameter)
        {
            if (_factoryRules.TryGetValue(factoryType, out var factoryRule))
            {
                return (TResult)factoryRule(parameter);
            }

            return default(TResult);
        }

        public Func<TParameter, TResult> Create<TParameter, TResult>()
        {
            Type type = typeof(TParameter);

            if (!_factoryRules.TryGetValue(type, out var factoryRule))
            {
                throw new KeyNotFoundException($"The factory rule for type '{type.Name}' was not found.");
            }

            // The rule is looked up now, so a missing rule throws here rather than when the
            // returned function is invoked.
            return param => (TResult)factoryRule(param);
        }

        public TResult Create<TParameter, TResult>(TParameter parameter)
        {
            // Uses the same runtime-type lookup as TryCreate, but a missing rule throws
            // KeyNotFoundException instead of returning default.
            Type type = parameter == null ? typeof(TParameter) : parameter.GetType();

            if (!_factoryRules.TryGetValue(type, out var factoryRule))
            {
                throw new KeyNotFoundException($"The factory rule for type '{type.Name}' was not found.");
            }

            return (TResult)factoryRule(parameter);
        }

        public bool IsRuleRegisteredForType<TParameter>()
        {
            Type type = typeof(TParameter);
            return _factoryRules.ContainsKey(type);
        }

        public bool IsRuleRegisteredForType(Type parameterType)
        {
            return _factoryRules.ContainsKey(parameterType);
        }
    }
}
