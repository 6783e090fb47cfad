using System.Collections;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Threading;
using System;

#pragma warning disable 415, 693, 420

namespace CommonLightweightUtils.Dispose
{
    /// <summary>
    /// Represents a group of disposable resources that are disposed together.
    /// </summary>
    /// <remarks>
    /// This implementation was only copied from the original CompositeDisposable (except that it is a reverse ordered collection).
    /// </remarks>
    public sealed class ReversedCompositeDisposable : ICollection<IDisposable>, ICancelable
    {
        /// <summary>
        /// This one instance is shared by every collection and returned whenever a collection is
        /// disposed or empty. Its Dispose clears a zero-length array, so sharing it has no effect.
        /// </summary>
        private static readonly CompositeEnumerator EmptyEnumerator = new CompositeEnumerator(Array.Empty<IDisposable>());
        private readonly object _gate = new object();

        /// <summary>
        /// _count counts live items only. Remove leaves null slots, so _count can be lower than
        /// _disposables.Count. It is written under _gate and read without the lock through
        /// Volatile.
        /// </summary>
        private int _count;
        private List<IDisposable> _disposables;
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the ReversedCompositeDisposable class.
        /// </summary>
        public ReversedCompositeDisposable()
        {
            _disposables = new List<IDisposable>();
        }

        /// <summary>
        /// Initializes a new instance of the ReversedCompositeDisposable class with the specified number of disposables.
        /// </summary>
        /// <param name="capacity">The number of disposables that the new ReversedCompositeDisposable can initially store.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="capacity"/> is less than zero.</exception>
        public ReversedCompositeDisposable(int capacity)
        {
            if (capacity < 0)
                throw new ArgumentOutOfRangeException(nameof(capacity));

            _disposables = new List<IDisposable>(capacity);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReversedCompositeDisposable"/> class from a group of disposables.
        /// </summary>
        /// <param name="disposables">Disposables that will be disposed together.</param>
        /// <exception cref="ArgumentNullException"><paramref name="disposables"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="disposables"/> contains one or more null elements.</exception>
        public ReversedCompositeDisposable(params IDisposable[] disposables)
        {
            if (disposables == null)
                throw new ArgumentNullException(nameof(disposables));

            // Constructor items keep their given order, and only Add inserts at the front. For
            // example, new(a, b) followed by Add(c) disposes c, then a, then b.
            Init(disposables, disposables.Length);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReversedCompositeDisposable"/> class from a group of disposables.
        /// </summary>
        /// <param name="disposables">Disposables that will be disposed together.</param>
        /// <exception cref="ArgumentNullException"><paramref name="disposables"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="disposables"/> contains one or more null elements.</exception>
        public ReversedCompositeDisposable(IEnumerable<IDisposable> disposables)
        {
            if (disposables == null)
                throw new ArgumentNullException(nameof(disposables));

            // When the count is unknown, 16 is only a starting capacity for the list.
            var n = (disposables as ICollection<IDisposable>)?.Count ?? 16;

            Init(disposables, n);
        }

        /// <summary>
        /// Gets a value that indicates whether the object is disposed.
        /// </summary>
        public bool IsDisposed => Volatile.Read(ref _disposed);

        public void Dispose()
        {
            var currentDisposables = default(List<IDisposable>);

            lock (_gate)
            {
                if (!_disposed)
                {
                    // The list is detached under the lock and disposed outside it, so child
                    // Dispose calls can call back into this instance. A second Dispose finds
                    // _disposed set and does nothing.
                    currentDisposables = _disposables;
                    _disposables = null;

                    Volatile.Write(ref _count, 0);
                    Volatile.Write(ref _disposed, true);
                }
            }

            if (currentDisposables != null)
            {
                foreach (var d in currentDisposables)
                    d?.Dispose();
            }
        }

        /// <summary>
        /// Gets the number of disposables contained in the ReversedCompositeDisposable.
        /// </summary>
        public int Count => Volatile.Read(ref _count);

        /// <summary>
        /// Always returns false.
        /// </summary>
        public bool IsReadOnly => false;

        /// <summary>
        /// Adds a disposable to the CompositeDisposable or disposes the disposable if the CompositeDisposable has been disposed.
        /// </summary>
        /// <param name="item">Disposable to add.</param>
        /// <exception cref="ArgumentNullException"><paramref name="item"/> is null.</exception>
        public void Add(IDisposable item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            var shouldDispose = false;
            lock (_gate)
            {
                if (!_disposed)
                {
                    // Inserting at index 0 makes the newest item the first to be disposed. Each
                    // Add shifts every existing element.
                    _disposables.Insert(0, item);
                    Volatile.Write(ref _count, _count + 1);
                }
                else
                    shouldDispose = true;
            }

            // An item added after disposal is not stored; it is disposed at once, outside the
            // lock.
            if (shouldDispose)
                item.Dispose();
        }

        /// <summary>
        /// Removes and disposes the first occurrence of a disposable from the ReversedCompositeDisposable.
        /// </summary>
        /// <param name="item">Disposable to remove.</param>
        /// <returns>true if found; false otherwise.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="item"/> is null.</exception>
        public bool Remove(IDisposable item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            var shouldDispose = false;
            lock (_gate)
            {
                if (_disposed)
                    return false;

                var disposables = _disposables;

                var i = disposables.IndexOf(item);
                if (i < 0)
                    return false;

                // The slot is nulled rather than removed. Dispose, Clear, CopyTo and the
                // enumerator all skip null slots.
                disposables[i] = null;

                // Compaction check. _count still includes the removed item here. For example, with
                // capacity 128 and _count 63, the live items are copied into a new list of
                // capacity 64.
                if (disposables.Capacity > 64 && _count < disposables.Capacity / 2)
                {
                    var newSize = disposables.Capacity / 2;
                    var oldDisposables = disposables;
                    var newDisposables = new List<IDisposable>(newSize);
                    foreach (var disposable in oldDisposables)
                    {
                        if (disposable != null)
                        {
                            newDisposables.Add(disposable);
                        }
                    }
                    _disposables = newDisposables;
                }

                // The count is decremented only after the compaction check has used the old value.
                Volatile.Write(ref _count, _count - 1);

                shouldDispose = true;
            }

            if (shouldDispose)
                item.Dispose();

            return shouldDispose;
        }

        /// <summary>
        /// Removes and disposes all disposables from the ReversedCompositeDisposable, but does not dispose the ReversedCompositeDisposable.
        /// </summary>
        public void Clear()
        {
            var disposables = default(IDisposable[]);

            lock (_gate)
            {
                if (_disposed)
                    return;

                var currentDisposables = _disposables;

                // This snapshot lets the items be disposed outside the lock, newest first. The
                // list object itself is kept for further Adds.
                disposables = currentDisposables.ToArray();

                currentDisposables.Clear();
                Volatile.Write(ref _count, 0);
            }

            foreach (var d in disposables)
                d?.Dispose();
        }

        /// <summary>
        /// Determines whether the ReversedCompositeDisposable contains a specific disposable.
        /// </summary>
        /// <param name="item">Disposable to search for.</param>
        /// <returns>true if the disposable was found; otherwise, false.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="item"/> is null.</exception>
        public bool Contains(IDisposable item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            lock (_gate)
            {
                return _disposed ? false : _disposables.Contains(item);
            }
        }

        /// <summary>
        /// Copies the disposables contained in the ReversedCompositeDisposable to an array, starting at a particular array index.
        /// </summary>
        /// <param name="array">Array to copy the contained disposables to.</param>
        /// <param name="arrayIndex">Target index at which to copy the first disposable of the group.</param>
        /// <exception cref="ArgumentNullException"><paramref name="array"/> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="arrayIndex"/> is not a valid index in <paramref name="array"/>.</exception>
        public void CopyTo(IDisposable[] array, int arrayIndex)
        {
            if (array == null)
                throw new ArgumentNullException(nameof(array));
            if (arrayIndex < 0 || arrayIndex >= array.Length)
                throw new ArgumentOutOfRangeException(nameof(arrayIndex));

            lock (_gate)
            {
                if (_disposed)
                    return;

                // The space check uses the live count, and null slots are skipped, so exactly
                // _count items are written.
                if (arrayIndex + _count > array.Length)
                    throw new ArgumentOutOfRangeException(nameof(arrayIndex));

                var i = arrayIndex;

                foreach (var d in _disposables)
                {
                    if (d != null)
                    {
                        array[i++] = d;
                    }
                }
            }
        }

        public IEnumerator<IDisposable> GetEnumerator()
        {
            lock (_gate)
            {
                if (_disposed || _count == 0)
                    return EmptyEnumerator;

                // Enumeration works on a copy, so later Add or Remove calls do not affect it. The
                // copy may hold null slots, which MoveNext skips.
                return new CompositeEnumerator(_disposables.ToArray());
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private void Init(IEnumerable<IDisposable> disposables, int capacityHint)
        {
            var list = new List<IDisposable>(capacityHint);

            foreach (var d in disposables)
            {
                // A null element aborts construction with ArgumentException.
                if (d == null)
                    throw new ArgumentException("disposable");

                list.Add(d);
            }

            _disposables = list;
            Volatile.Write(ref _count, _disposables.Count);
        }

        private sealed class CompositeEnumerator : IEnumerator<IDisposable>
        {
            private readonly IDisposable[] _disposables;
            private int _index;

            public CompositeEnumerator(IDisposable[] disposables)
            {
                _disposables = disposables;
                _index = -1;
            }

            public IDisposable Current => _disposables[_index];

            object IEnumerator.Current => _disposables[_index];

            public void Dispose()
            {
                var disposables = _disposables;

                // Clears only the snapshot array. The contained disposables are not disposed.
                Array.Clear(disposables, 0, disposables.Length);
            }

            public bool MoveNext()
            {
                var disposables = _disposables;
                var i = 0;

                while (true)
                {
                    // Null slots left by Remove are skipped. Once past the end, every call returns
                    // false.
                    i = ++_index;

                    if (i >= disposables.Length)
                        return false;

                    if (disposables[i] != null)
                        return true;
                }
            }

            public void Reset()
            {
                _index = -1;
            }
        }
    }
}
