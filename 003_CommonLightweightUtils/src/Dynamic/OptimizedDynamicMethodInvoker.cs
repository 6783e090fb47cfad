namespace CommonLightweightUtils.Dynamic
{
    /// <summary>
    /// メソッドインボーカの最適化処理を行います。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class OptimizedDynamicMethodInvoker<T>
    {
        readonly T _instance;
        readonly OptimizedMethodResolver _optimizedMethodResolver;

        /// <summary>
        /// インスタンス化します。
        /// </summary>
        /// <param name="instance"></param>
        public OptimizedDynamicMethodInvoker(T instance)
        {
            _instance = instance;
            _optimizedMethodResolver = new OptimizedMethodResolver(typeof(T));
        }

        /// <summary>
        /// メソッドを起動します。
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="args"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool TryInvoke(string methodName, object[] args, out object result)
        {
            // Only the return type of this MethodInfo is used, to choose between the two Impromptu
            // calls; the call itself is dispatched by name with the given args.
            var methodInfo = _optimizedMethodResolver.ResolveMethod(methodName);

            // An unknown method name returns false. Void methods go through InvokeMemberAction and
            // yield a null result. Both branches return true, and exceptions from the call
            // propagate to the caller.
            if (methodInfo == null)
            {
                result = null;
                return false;
            }

            if (methodInfo.ReturnType == typeof(void))
            {
                ImpromptuInterface.Impromptu.InvokeMemberAction(_instance, methodName, args);
                result = null;
                return true;
            }
            else
            {
                result = ImpromptuInterface.Impromptu.InvokeMember(_instance, methodName, args);
                return true;
            }
        }
    }
}
