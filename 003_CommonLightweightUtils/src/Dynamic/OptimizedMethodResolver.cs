/*
 * Caches MethodInfo lookups by name for a single type, so resolving the same name again returns
 * the stored result instead of calling the GetMethodInfo extension.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CommonLightweightUtils.Extensions;

namespace CommonLightweightUtils.Dynamic
{
    /// <summary>
    /// メソッドリゾルバの最適化処理を行います。
    /// </summary>
    public class OptimizedMethodResolver
    {
        readonly Type _type;
        readonly Dictionary<string, MethodInfo> _recentlyCalledMethods;

        /// <summary>
        /// インスタンス化します。
        /// </summary>
        /// <param name="type"></param>
        public OptimizedMethodResolver(Type type)
        {
            _type = type;
            _recentlyCalledMethods = new Dictionary<string, MethodInfo>();
        }

        /// <summary>
        /// メソッドを解決します。
        /// </summary>
        /// <param name="methodName"></param>
        /// <returns></returns>
        public MethodInfo ResolveMethod(string methodName)
        {
            MethodInfo methodInfo;

            _recentlyCalledMethods.TryGetValue(methodName, out methodInfo);
            // Only non-null entries short-circuit; a name whose lookup found nothing is looked up
            // again on every call.
            if (null != methodInfo)
            {
                return methodInfo;
            }

            methodInfo = _type.GetMethodInfo(methodName);
            // The indexer overwrites an existing key, so storing a repeated null result does not
            // throw as Add would.
            _recentlyCalledMethods[methodName] = methodInfo;

            return methodInfo;
        }
    }
}
