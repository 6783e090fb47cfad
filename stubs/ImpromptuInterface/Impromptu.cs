// Replaces the ImpromptuInterface library (not served here), with only the members this project
// calls: late-bound member access handed on to Dynamitey, and interface proxies built with
// Castle.Core's DynamicProxy whose members go to the wrapped object through Dynamitey.
using System;
using System.Linq;
using Castle.DynamicProxy;
using Dynamitey;

namespace ImpromptuInterface
{
    /// <summary>
    /// Implemented by every proxy that ActLike builds; gives the object it wraps.
    /// </summary>
    public interface IActLikeProxy
    {
        object Original { get; }
    }

    public static class Impromptu
    {
        static readonly ProxyGenerator Generator = new ProxyGenerator();

        public static object InvokeGet(object target, string name) => Dynamic.InvokeGet(target, name);

        public static object InvokeSet(object target, string name, object value) => Dynamic.InvokeSet(target, name, value);

        public static object InvokeMember(object target, string name, params object[] args) => Dynamic.InvokeMember(target, name, args);

        public static void InvokeMemberAction(object target, string name, params object[] args) => Dynamic.InvokeMemberAction(target, name, args);

        /// <summary>
        /// Returns a TInterface (and the other interfaces given) whose getters, setters, indexers,
        /// events and methods are invoked late-bound on <paramref name="originalDynamic"/>.
        /// </summary>
        public static TInterface ActLike<TInterface>(this object originalDynamic, params Type[] otherInterfaces)
            where TInterface : class
        {
            var interfaces = otherInterfaces.Concat(new[] { typeof(IActLikeProxy) }).ToArray();
            return (TInterface)Generator.CreateInterfaceProxyWithoutTarget(typeof(TInterface), interfaces, new LateBoundInterceptor(originalDynamic));
        }

        sealed class LateBoundInterceptor : IInterceptor
        {
            readonly object _original;

            public LateBoundInterceptor(object original) => _original = original;

            public void Intercept(IInvocation invocation)
            {
                var method = invocation.Method;
                var args = invocation.Arguments;
                if (method.DeclaringType == typeof(IActLikeProxy))
                {
                    invocation.ReturnValue = _original;
                    return;
                }

                var name = method.IsSpecialName ? method.Name.Substring(method.Name.IndexOf('_') + 1) : method.Name;
                object result = null;
                if (method.IsSpecialName && method.Name.StartsWith("get_"))
                    result = args.Length == 0 ? Dynamic.InvokeGet(_original, name) : Dynamic.InvokeGetIndex(_original, args);
                else if (method.IsSpecialName && method.Name.StartsWith("set_"))
                {
                    if (args.Length == 1)
                        Dynamic.InvokeSet(_original, name, args[0]);
                    else
                        Dynamic.InvokeSetIndex(_original, args);
                }
                else if (method.IsSpecialName && method.Name.StartsWith("add_"))
                    Dynamic.InvokeAddAssignMember(_original, name, args[0]);
                else if (method.IsSpecialName && method.Name.StartsWith("remove_"))
                    Dynamic.InvokeSubtractAssignMember(_original, name, args[0]);
                else
                {
                    var memberName = method.IsGenericMethod ? new InvokeMemberName(name, method.GetGenericArguments()) : (String_OR_InvokeMemberName)name;
                    if (method.ReturnType == typeof(void))
                        Dynamic.InvokeMemberAction(_original, memberName, args);
                    else
                        result = Dynamic.InvokeMember(_original, memberName, args);
                }

                if (method.ReturnType != typeof(void))
                    invocation.ReturnValue = result == null || method.ReturnType.IsInstanceOfType(result)
                        ? result
                        : Dynamic.InvokeConvert(result, method.ReturnType, true);
            }
        }
    }
}
