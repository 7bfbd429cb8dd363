namespace Welletec.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Represents a stack with limited capacity.
    /// </summary>
    /// <typeparam name="T">Specifies the type of elements in the stack.</typeparam>
    public class LimitedStack<T> : ICollection, IReadOnlyCollection<T>
    {
        #region Fields

        /// <summary>
        /// Live items fill _Items[_StartingIndex.._CurrentIndex], with the top of the stack at
        /// _CurrentIndex. An empty stack has _CurrentIndex = -1 and _StartingIndex = 0.
        /// </summary>
        private int _CurrentIndex;
        private T[] _Items;
        private int _StartingIndex;
        private int _Version;
        private object _SyncRoot;

        #endregion

        #region Construction and destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="LimitedStack{T}"/> class that is empty and has the specified capacity.
        /// </summary>
        /// <param name="capacity">The maximum number of elements that the stack can contain.</param>
        public LimitedStack(int capacity)
        {
            if (capacity < 1)
                throw new ArgumentOutOfRangeException(nameof(capacity));

            // Twice the capacity, so items only need to be compacted once every capacity pushes.
            // With capacity 3 the array holds 6 slots.
            _Items = new T[capacity * 2];
            _CurrentIndex = -1;
            _StartingIndex = 0;
            _Version = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LimitedStack{T}"/> class
        /// that has the specified capacity and contains the last elements of the specified collection
        /// that fit into it.
        /// </summary>
        /// <param name="capacity">The maximum number of elements that the stack can contain.</param>
        /// <param name="items">The collection whose elements are pushed onto the new stack.</param>
        public LimitedStack(int capacity, ICollection<T> items)
        {
            if (capacity < 1)
                throw new ArgumentOutOfRangeException(nameof(capacity));

            _Items = new T[capacity * 2];
            _CurrentIndex = -1;
            _StartingIndex = 0;

            if (items != null)
            {
                // Only the last capacity items are kept. With 5 items and capacity 3, the first 2
                // are skipped, and the fifth item ends up on top.
                var toAdd = items.Count;
                var startIndex = 0;
                if (toAdd > capacity)
                {
                    startIndex = toAdd - capacity;
                }
                foreach (var item in items.Skip(startIndex))
                    Push(item);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of elements contained in the stack.
        /// </summary>
        public int Count => _CurrentIndex - _StartingIndex + 1;

        /// <summary>
        /// Number of items in the collection.
        /// </summary>
        int ICollection.Count => Count;

        bool ICollection.IsSynchronized => false;

        /// <summary>
        /// Object to synchronize access to the collection.
        /// </summary>
        object ICollection.SyncRoot
        {
            // Created lazily. CompareExchange makes concurrent first calls agree on a single
            // object.
            get
            {
                if (_SyncRoot == null)
                    Interlocked.CompareExchange(ref _SyncRoot, new object(), null);
                return _SyncRoot;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Removes all elements from the stack.
        /// </summary>
        public void Clear()
        {
            Array.Clear(_Items, 0, _Items.Length);
            _CurrentIndex = -1;
            _StartingIndex = 0;
            _Version++;
        }

        /// <summary>
        /// Checks if collection contains specified item.
        /// </summary>
        /// <param name="item">Item to check for containment.</param>
        /// <returns>Returns true if collection contains the specified item; otherwise false</returns>
        public bool Contains(T item)
        {
            // Scans from the top down to the bottom. A null item matches the first null slot
            // found.
            int count = _CurrentIndex;
            EqualityComparer<T> c = EqualityComparer<T>.Default;
            while (count >= _StartingIndex)
            {

                if ((object)item == null)
                {
                    if ((object)_Items[count] == null)
                        return true;
                }
                else if ((object)_Items[count] != (object)null && c.Equals(_Items[count], item))
                {
                    return true;
                }
                count--;
            }

            return false;
        }

        /// <summary>
        /// Returns the object at the top of the stack without removing it.
        /// </summary>
        /// <returns>
        /// The object at the top of the stack.
        /// </returns>
        /// <exception cref="InvalidOperationException">Stack is empty.</exception>
        public T Peek()
        {
            if (_CurrentIndex == -1)
                throw new InvalidOperationException(Resources.CollectionIsEmpty);

            return _Items[_CurrentIndex];
        }

        /// <summary>
        /// Removes and returns the object at the top of the stack.
        /// </summary>
        /// <returns>The object removed from the top of the stack.</returns>
        /// <exception cref="InvalidOperationException">Stack is empty.</exception>
        public T Pop()
        {
            if (_CurrentIndex == -1)
                throw new InvalidOperationException(Resources.CollectionIsEmpty);
            
            T val = _Items[_CurrentIndex];
            _Items[_CurrentIndex] = default(T);
            _CurrentIndex--;
            // When the last item is popped, the indexes reset so the next push starts at slot 0.
            if (_CurrentIndex < _StartingIndex)
            {
                _CurrentIndex = -1;
                _StartingIndex = 0;
            }
            _Version++;
            return val;
        }

        /// <summary>
        /// Inserts an object at the top of the stack.
        /// </summary>
        /// <param name="item">The object to push onto the stack.</param>
        public void Push(T item)
        {
            // When the top reaches the last slot, the upper half, which holds the live items, is
            // copied to the start of a new array. Capacity 3: the live items in slots 3..5 move to
            // 0..2, and the push then goes to slot 3.
            int middle = _Items.Length / 2;
            if (_CurrentIndex == _Items.Length - 1)
            {
                T[] array = new T[_Items.Length];
                Array.Copy(_Items, middle, array, 0, middle);
                _Items = array;
                _CurrentIndex = middle - 1;
                _StartingIndex = 0;
            }
            _CurrentIndex++;
            _Items[_CurrentIndex] = item;
            // Once more than capacity items would be live, the oldest one is dropped and its slot
            // cleared. With capacity 3, pushing into slot 3 clears slot 0 and moves the start to
            // 1.
            if (_CurrentIndex - _StartingIndex >= middle)
            {
                _Items[_CurrentIndex - middle] = default(T);
                _StartingIndex++;
            }
            _Version++;
        }

        /// <summary>
        /// Copy items to the specified array starting from its specified index.
        /// </summary>
        /// <param name="array">The destination array.</param>
        /// <param name="index">An index to start copy from.</param>
        void ICollection.CopyTo(Array array, int index)
        {
            if (array is null)
                throw new ArgumentNullException(nameof(array));

            if (index < 0 || index > array.Length)
                throw new ArgumentOutOfRangeException(nameof(index));

            // Items are copied from bottom to top and then reversed, so the array starts with the
            // top of the stack.
            if (array.Length - index < Count)
                throw new ArgumentOutOfRangeException(nameof(index));

            Array.Copy(_Items, _StartingIndex, array, index, Count);
            Array.Reverse(array, index, Count);
        }

        /// <summary>
        /// Gets enumerator for the collection.
        /// </summary>
        /// <returns>The enumerator.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>
        /// Gets enumerator for the collection.
        /// </summary>
        /// <returns>The enumerator.</returns>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return new Enumerator(this);
        }

        #endregion

        #region Subclasses

        /// <summary>
        /// A structure for iterating through collection items.
        /// </summary>
        public struct Enumerator : IEnumerator<T>
        {
            #region Fields

            private readonly LimitedStack<T> _Stack;
            private readonly int _Version;
            private T _CurrentElement;
            private int _Index;

            #endregion

            #region Construction and destruction

            /// <summary>
            /// Constructs enumerator from the specified stack.
            /// </summary>
            /// <param name="stack">The stack to construct.</param>
            internal Enumerator(LimitedStack<T> stack)
            {
                // _Index is -2 before the first MoveNext and -1 after the end. The version is
                // captured here so that later changes to the stack are detected.
                _Stack = stack;
                _Version = _Stack._Version;
                _Index = -2;
                _CurrentElement = default(T);
            }

            #endregion

            #region Properties

            /// <summary>
            /// Gets a current item.
            /// </summary>
            public T Current
            {
                get
                {
                    if (_Index == -2)
                        throw new InvalidOperationException(Resources.EnumerationNotStarted);
                    if (_Index == -1)
                        throw new InvalidOperationException(Resources.EnumerationEnded);
                    return _CurrentElement;
                }
            }

            #region Auxilliary

            object IEnumerator.Current
            {
                get
                {
                    if (_Index == -2)
                        throw new InvalidOperationException(Resources.EnumerationNotStarted);

                    if (_Index == -1)
                        throw new InvalidOperationException(Resources.EnumerationEnded);

                    return _CurrentElement;
                }
            }

            #endregion

            #endregion

            #region Methods

            /// <summary>
            /// Moves the enumerator to the next element of the collection.
            /// </summary>
            /// <returns>
            /// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
            /// </returns>
            /// <exception cref="InvalidOperationException">The collection was modified after the enumerator was created.</exception>
            public bool MoveNext()
            {
                if (_Version != _Stack._Version)
                    throw new InvalidOperationException(Resources.CollectionWasChangedWhileIterating);

                // The first call starts at the top of the stack. Later calls step down toward
                // _StartingIndex.
                if (_Index == -2)
                {
                    _Index = _Stack._CurrentIndex;
                    var flag = _Index >= 0;

                    if (flag)
                        _CurrentElement = _Stack._Items[_Index];

                    return flag;
                }

                // Guards repeated calls after the end, where _Index is -1 and therefore below the
                // start.
                if (_Index < _Stack._StartingIndex)
                    return false;

                var result = --_Index >= _Stack._StartingIndex;
                if (result)
                {
                    _CurrentElement = _Stack._Items[_Index];
                    return result;
                }

                _CurrentElement = default(T);
                _Index = -1;
                return result;
            }

            /// <summary>
            /// Releases the enumerator.
            /// </summary>
            public void Dispose()
            {
                _Index = -1;
            }

            #region Auxilliary

            void IEnumerator.Reset()
            {
                if (_Version != _Stack._Version)
                    throw new InvalidOperationException(Resources.CollectionWasChangedWhileIterating);

                _Index = -2;
                _CurrentElement = default(T);
            }

            #endregion

            #endregion
        }

        #endregion
    }
}
