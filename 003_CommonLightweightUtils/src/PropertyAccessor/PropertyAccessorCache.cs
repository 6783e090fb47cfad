/*
 * Turns lambda selectors such as x => x.Name into compiled getter and setter delegates and caches
 * them in static dictionaries, one pair per closed TType. Each lookup also reports the selected
 * member's name through an out parameter; the name is worked out on every call and not cached.
 * Getters compile the selector itself, while setters build a separate assignment expression from
 * the selector's property.
 */
using System;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Reflection;

namespace CommonLightweightUtils.PropertyAccessor
{
    /// <summary>
    /// Caches compiled getters and setters per selector, once for each TType.
    /// </summary>
    public static class PropertyAccessorCache<TType>
    {
        /// <summary>
        /// Keyed by the selector's text, so a nested path and a direct property of the same name,
        /// or one name read as another TProperty, each get their own entry.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Delegate> GetCache = new ConcurrentDictionary<string, Delegate>();
        private static readonly ConcurrentDictionary<string, Delegate> SetCache = new ConcurrentDictionary<string, Delegate>();

        public static Func<TType, TProperty> LookupPropertyGetters<TProperty>(Expression<Func<TType, TProperty>> propertySelector, out string propertyName)
        {
            propertyName = GetPropertyName(propertySelector);
            // The key is the expression text, so x => x.Name and y => y.Name are compiled and
            // stored separately. Under concurrent first use Compile may run more than once, but
            // only one delegate is kept.
            return (Func<TType, TProperty>) GetCache.GetOrAdd(propertySelector.ToString(), _ => propertySelector.Compile());
        }

        /// <summary>
        /// Accepts a member access, or a unary node wrapping one such as a boxing conversion to
        /// object; for x =&gt; x.A.B the name is B. Anything else throws ArgumentException.
        /// </summary>
        private static string GetPropertyName<TProperty>(Expression<Func<TType, TProperty>> propertySelector)
        {
            MemberExpression memberExpression = propertySelector.Body as MemberExpression;
            if (memberExpression != null) return memberExpression.Member.Name;
            UnaryExpression unaryExpression = propertySelector.Body as UnaryExpression;
            if (unaryExpression == null)
                throw new ArgumentException(nameof(propertySelector));
            memberExpression = unaryExpression.Operand as MemberExpression;
            if (memberExpression == null)
                throw new ArgumentException(nameof(propertySelector));
            return memberExpression.Member.Name;
        }

        public static Action<TType, TProperty> LookupPropertySetters<TProperty>(Expression<Func<TType, TProperty>> propertySelector, out string propertyName)
        {
            propertyName = GetPropertyName(propertySelector);
            // The name check runs first, so a selector it rejects throws before anything is
            // cached.
            return (Action<TType, TProperty>) SetCache.GetOrAdd(propertySelector.ToString(), _ => CreateSetAccessor(propertySelector));
        }

        private static Action<TType, TProperty> CreateSetAccessor<TProperty>(Expression<Func<TType, TProperty>> propertySelector)
        {
            // The body must be a direct property access: a conversion node or a field throws
            // InvalidCastException here.
            var propertyInfo = (PropertyInfo) ((MemberExpression) propertySelector.Body).Member;

            var instanceParam = Expression.Parameter(typeof(TType), "self");
            var valueParam = Expression.Parameter(typeof(TProperty), "value");

            // Compiles (self, value) => self.Property = value with the property bound directly to
            // the TType parameter; a property without a setter makes Expression.Assign throw
            // ArgumentException.
            return Expression.Lambda<Action<TType, TProperty>>(
                Expression.Assign(
                    Expression.Property(instanceParam, propertyInfo),
                    valueParam
                ),
                instanceParam,
                valueParam
            ).Compile();
        }
    }
}
