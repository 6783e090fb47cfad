/*
 * Links IDisposable objects with DisposeHandle and with an ICollection<IDisposable> that acts as a
 * composite. DisposeWith registers an item in the collection and returns it for chaining, and
 * Dispose disposes every registered item.
 */
using System;
using System.Collections.Generic;
using CommonLightweightUtils.Dispose;

namespace CommonLightweightUtils.Extensions
{
    public static class DisposableExtensions
    {
        public static DisposeHandle ToDisposeHandle(this IDisposable disposable)
        {
            if (disposable == null)
            {
                throw new ArgumentNullException(nameof(disposable));
            }

            // The handle stores the object's Dispose method, so disposing the handle disposes that
            // object.
            return new DisposeHandle(disposable.Dispose);
        }

        public static T DisposeWith<T>(this T disposeContext, ICollection<IDisposable> compositeDisposable)
            where T : IDisposable
        {
            if (disposeContext == null)
            {
                throw new ArgumentNullException(nameof(disposeContext));
            }
            if (compositeDisposable == null)
            {
                throw new ArgumentNullException(nameof(compositeDisposable));
            }

            compositeDisposable.Add(disposeContext);

            return disposeContext;
        }
        
        public static void Dispose(this ICollection<IDisposable> compositeDisposable)
        {
            if (compositeDisposable == null)
            {
                throw new ArgumentNullException(nameof(compositeDisposable));
            }

            foreach (var disposable in compositeDisposable)
            {
                // Null entries are skipped. The collection is not cleared, so calling this twice
                // disposes each item again.
                disposable?.Dispose();
            }
        }
    }
}
