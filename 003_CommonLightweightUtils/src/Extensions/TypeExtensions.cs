using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace CommonLightweightUtils.Extensions
{
    public static class TypeExtensions
    {
        /// <summary>
        /// The public method on the type itself takes priority. Interfaces are searched
        /// recursively, and the first match found is returned.
        /// </summary>
        public static MethodInfo GetMethodInfo(this Type type, string methodName)
        {
            // Try to find the method on the type itself
            // This is cheaper and will succeed in the vast majority of cases
            return type.GetMethod(methodName)
                   // That didn't work - try any interfaces we may implement
                   ?? type.GetInterfaces().Select(ifc => ifc.GetMethodInfo(methodName)).FirstOrDefault(method => method != null);
        }
    }
}
