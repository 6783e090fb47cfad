using System;

namespace CommonLightweightUtils.Dispose
{
    public class RefCountDisposable:IDisposable
    {
        private readonly IDisposable _disposable;
        /// <summary>
        /// Starts at 1 for the creator. Each CountUpRefCount adds one holder.
        /// </summary>
        private int _refCount;

        public RefCountDisposable(IDisposable disposable)
        {
            _disposable = disposable ?? throw new ArgumentNullException(nameof(disposable));
            _refCount = 1;
        }

        public void Dispose()
        {
            // Disposes the inner object regardless of the count, unless the count is already zero.
            if (_refCount != 0)
                _disposable?.Dispose();

            _refCount = 0;
        }

        public void CountUpRefCount()
        {
            _refCount++;
        }

        public bool TryRefDispose()
        {
            // With 1 or fewer references left, the inner object is disposed once (through Dispose,
            // which zeroes the count) and true is returned; otherwise one reference is dropped.
            // For example, starting at 3, two calls return false and the third disposes.
            if (_refCount <= 1)
            {
                Dispose();
                return true;
            }

            _refCount--;

            return false;
        }
    }
}
