/*
 * Turns property-selector lambdas into PropertyInfo by reading the member accessed in the lambda
 * body. It works on one selector at a time, or lazily over a sequence of selectors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace CommonLightweightUtils.Extensions
{
    public static class PropertyExpressionExtensions
    {
        public static IEnumerable<PropertyInfo> GetPropertyInfos<T, TProperty>(
            this IEnumerable<Expression<Func<T, TProperty>>> propertySelectors)
        {
            return propertySelectors
                .Select(propExpr => GetPropertyInfo(propExpr));
        }

        public static PropertyInfo GetPropertyInfo<T, TProperty>(this Expression<Func<T, TProperty>> propertySelector)
        {
            MemberExpression expression = propertySelector.Body as MemberExpression;
            
            if (expression == null) // if the property is nullable then the lambda refers to a unary expression which in turn contains the actual property
            {
                UnaryExpression unary = propertySelector.Body as UnaryExpression;

                if (unary != null)
                {
                    // A conversion in the body, such as x => (object)x.Age, wraps the member
                    // access in a UnaryExpression, so the Operand is unwrapped to reach it.
                    expression = unary.Operand as MemberExpression;
                }
            }

            if (expression == null)
                throw new Exception("Given expression is not supported as property selector");

            // A field access is also a MemberExpression, so a selector that names a field returns
            // null here instead of throwing.
            return expression.Member as PropertyInfo;
        }
    }
    
    public class PropertyNotFoundException : Exception
    {
        public PropertyNotFoundException()
        { }

        public PropertyNotFoundException(string message)
            : base(message)
        { }
    }
}
