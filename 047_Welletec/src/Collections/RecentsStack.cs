using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Welletec.Collections
{
    /// <summary>Представляет последние N элементов, включенных в коллекцию.</summary>    
    /// <typeparam name="T"> Specifies the type of elements in the stack.</typeparam>
    public class RecentsStack<T> : ICollection, IReadOnlyCollection<T>
    {
        #region Type: Enumerator

        /// <summary>Перечислитель для коллекции <see cref="RecentsStack{T}"/>.</summary>
        public struct Enumerator : System.Collections.Generic.IEnumerator<T>, IEnumerator, System.IDisposable
        {
            #region Readonly fields

            private readonly RecentsStack<T> _Stack;
            private readonly int _Version;

            #endregion

            #region Instance fields and constants

            private T _CurrentElement;
            private int _Index;

            #endregion

            #region ctor

            internal Enumerator(RecentsStack<T> stack)
            {
                this._Stack = stack;
                this._Version = this._Stack._Version;
                // -2 marks "not started" and -1 marks "finished"; any other value is a slot in the
                // stack's array.
                this._Index = -2;
                this._CurrentElement = default(T);
            }

            #endregion

            #region Instance properties

            /// <summary>Возвращает текущий элемент коллекции.</summary>
            /// <returns>Текущий элемент коллекции.</returns>
            /// <exception cref="T:System.InvalidOperationException"> The enumerator is positioned before the first element or after the last element.</exception> 
            public T Current
            {
                get
                {
                    if(this._Index == -2)
                    {
                        throw new System.InvalidOperationException(Resources.EnumerationNotStarted);
                    }

                    if(this._Index == -1)
                    {
                        throw new System.InvalidOperationException(Resources.EnumerationEnded);
                    }

                    return this._CurrentElement;
                }
            }

            #endregion

            #region Instance methods

            /// <summary>
            /// Освобождает все ресурсы, занятые перечислителем.
            /// </summary>
            public void Dispose()
            {
                this._Index = -1;
            }

            #endregion

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get
                {
                    if(this._Index == -2)
                    {
                        throw new System.InvalidOperationException(Resources.EnumerationNotStarted);
                    }

                    if(this._Index == -1)
                    {
                        throw new System.InvalidOperationException(Resources.EnumerationEnded);
                    }

                    return this._CurrentElement;
                }
            }

            void IEnumerator.Reset()
            {
                if(this._Version != this._Stack._Version)
                {
                    throw new System.InvalidOperationException(Resources.CollectionWasChangedWhileIterating);
                }

                this._Index = -2;
                this._CurrentElement = default(T);
            }

            #endregion

            #region Instance methods (cont.)

            /// <summary>Перемещает перечислитель к следующему элементу в коллекции.</summary>
            /// <returns>True, если перечислитель был успешно перемещен к следующему элементу; false, если после заполнения последнего элемента перечислитель был повторно перемещен вперед.</returns>
            /// <exception cref="T:System.InvalidOperationException"> The collection was modified after the enumerator was created. Enumerating through a collection is not thread-safe.</exception> 
            public bool MoveNext()
            {
                if(this._Version != this._Stack._Version)
                {
                    throw new System.InvalidOperationException(Resources.CollectionWasChangedWhileIterating);
                }

                if(this._Index == -2)
                {
                    // Enumeration starts at the top of the stack and walks down, so items come out
                    // newest first.
                    this._Index = this._Stack._CurrentIndex;
                    var result = this._Index >= 0;

                    if(result)
                    {
                        this._CurrentElement = this._Stack._Items[this._Index];
                    }

                    return result;
                }

                // Once the walk has passed the oldest slot, further calls keep returning false.
                if(this._Index < this._Stack._StartingIndex)
                {
                    return false;
                }

                var movedIndex = --this._Index;
                var stateChanged = movedIndex >= this._Stack._StartingIndex;

                if (stateChanged)
                {
                    this._CurrentElement = this._Stack._Items[this._Index];
                    return stateChanged;
                }

                // The walk has just gone below the oldest slot, so the enumerator switches to the
                // finished state.
                this._CurrentElement = default(T);
                this._Index = -1;

                return stateChanged;
            }

            #endregion

        }

        #endregion

        #region Synchronization fields

        private object _SyncRoot;

        #endregion

        #region Instance fields and constants

        private int _CurrentIndex;
        private T[] _Items;
        private int _StartingIndex;
        private int _Version;

        #endregion

        #region ctor

        /// <summary>Инициализирует новый экземпляр класса <see cref="RecentsStack{T}"/> заданной емкости.</summary>
        /// <param name="capacity">The capacity of the stack.</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException"> The <paramref name="capacity"/> parameter is out of range.</exception>
        public RecentsStack(int capacity)
        {
            if (capacity < 1)
            {
                throw new System.ArgumentOutOfRangeException("capacity");
            }

            // The array is twice the capacity, so pushes can run past the window for a while
            // before the live slots are compacted to the front.
            this._Items = new T[capacity * 2];
            // -1 means empty; with the starting index at 0 this gives a Count of 0.
            this._CurrentIndex = -1;
            this._StartingIndex = 0;
            this._Version = 0;
        }

        /// <summary>Инициализирует новый экземпляр класса <see cref="RecentsStack{T}"/> заданной емкости, заполненный последними элементами указанной коллекции.</summary>
        /// <param name="items">Коллекция, которая заполняет новый стек.</param>
        /// <param name="capacity">The capacity of the stack.</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException">Параметр <paramref name="capacity"/> меньше единицы.</exception>
        public RecentsStack(int capacity, ICollection<T> items)
        {
            if (capacity < 1)
            {
                throw new System.ArgumentOutOfRangeException("capacity");
            }

            this._Items = new T[capacity * 2];
            this._CurrentIndex = -1;
            this._StartingIndex = 0;

            if (items != null)
            {
                var count = items.Count;
                IEnumerable<T> sequence = items;

                // Only the last capacity items are taken. For example, 10 items with capacity 4
                // skips 6 and pushes the last 4, leaving the final item on top.
                if (count > capacity)
                {
                    sequence = items.Skip(count - capacity);
                }

                // Null items are skipped because Push rejects null; duplicates are moved to the
                // top, so fewer items than capacity may remain.
                foreach (var item in sequence.Where(item => item != null))
                {
                    this.Push(item);
                }
            }
        }

        #endregion

        #region Instance properties

        /// <summary>Возвращает количество элементов, содержащихся в стеке.</summary>
        /// <returns>Количество элементов, содержащихся в стеке.</returns>
        public int Count
        {
            get
            {
                // Live items occupy the slots from the starting index to the current index
                // inclusive; for example, slots 2 to 5 give a count of 4.
                return this._CurrentIndex - this._StartingIndex + 1;
            }
        }

        #endregion

        #region Instance methods

        /// <summary>Удаляет все объекты из <see cref="RecentsStack{T}"/>.</summary>
        public void Clear()
        {
            // The whole array is cleared so removed items are no longer held by reference.
            System.Array.Clear(this._Items, 0, this._Items.Length);

            this._CurrentIndex = -1;
            this._StartingIndex = 0;
            this._Version++;
        }

        /// <summary>Определяет, содержится ли элемент в стеке.</summary>
        /// <returns>True, если элемент найден в стеке; в противном случае — false.</returns>
        /// <param name="item">Элемент, который необходимо найти в стеке на наличие совпадения. Значение может быть равно null.</param>
        public bool Contains(T item)
        {
            // Nulls are never stored, so a null search always misses.
            if (item == null)
            {
                return false;
            }

            for (var i = this._CurrentIndex; i >= this._StartingIndex; i--)
            {
                var comparer = System.Collections.Generic.EqualityComparer<T>.Default;

                if (comparer.Equals(this._Items[i], item))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>Возвращает элемент на вершине стека без его удаления.</summary>
        /// <returns>Объект типа T, который находится на вершине стека.</returns>
        /// <exception cref="T:System.InvalidOperationException">Коллекция пуста.</exception>
        public T Peek()
        {
            if (this._CurrentIndex == -1)
            {
                throw new System.InvalidOperationException(Resources.CollectionIsEmpty);
            }

            return this._Items[this._CurrentIndex];
        }

        /// <summary>Удаляет и возвращает элемент, находящийся вверху <see cref="RecentsStack{T}"/>.</summary>
        /// <returns>Объект, удаленный из вершины стека.</returns>
        /// <exception cref="T:System.InvalidOperationException">Коллекция пуста.</exception>
        public T Pop()
        {
            if (this._CurrentIndex == -1)
            {
                throw new System.InvalidOperationException(Resources.CollectionIsEmpty);
            }

            T result = this._Items[this._CurrentIndex];
            this._Items[this._CurrentIndex] = default(T);
            this._CurrentIndex--;

            // When the last live item is popped, both indices are reset so the window starts over
            // at the front.
            if (this._CurrentIndex < this._StartingIndex)
            {
                this._CurrentIndex = -1;
                this._StartingIndex = 0;
            }

            this._Version++;

            return result;
        }

        /// <summary>Вставляет объект на вершину <see cref="RecentsStack{T}"/>.</summary>
        /// <param name="item">Объект, который необходимо вставить. Значение не может быть равно null.</param>
        public void Push(T item)
        {
            if (item == null)
            {
                throw new System.ArgumentNullException("item");
            }

            // A duplicate is taken out of its old slot and pushed again, so it moves to the top
            // instead of being stored twice.
            if(this.Contains(item))
            {
                // The search runs over the whole array; nothing outside the live window is equal
                // to item, because vacated slots are reset to default.
                var index = System.Array.IndexOf(this._Items, item);

                // Later items shift down one slot to close the gap left by the duplicate.
                for (var i = index; i < this._CurrentIndex; i++)
                {
                    this._Items[i] = this._Items[i + 1];
                }

                this._Items[this._CurrentIndex] = default(T);
                this._CurrentIndex--;

                // The recursive call now finds no duplicate, so it takes the normal push path and
                // increments the version once more.
                this.Push(item);
            }
            else
            {
                var capacity = this._Items.Length / 2;

                // The top of the array is reached, so the live window is copied to the front. For
                // example, with capacity 3 the array holds 6 slots; slots 3 to 5 move to 0 to 2
                // and the next push goes to slot 3.
                if (this._CurrentIndex == this._Items.Length - 1)
                {
                    var newItems = new T[this._Items.Length];
                    var count = this.Count;

                    System.Array.Copy(this._Items, this._StartingIndex, newItems, 0, count);

                    this._Items = newItems;
                    this._CurrentIndex = count - 1;
                    this._StartingIndex = 0;
                }

                this._CurrentIndex++;
                this._Items[this._CurrentIndex] = item;

                // Once the window would exceed capacity, the oldest slot is cleared and the window
                // moves up by one. For example, with capacity 3, a push into slot 3 clears slot 0
                // and the starting index becomes 1.
                if (this.Count > capacity)
                {
                    this._Items[this._StartingIndex] = default(T);
                    this._StartingIndex++;
                }
            }

            this._Version++;
        }

        #endregion

        #region ICollection Members

        int ICollection.Count
        {
            get { return this.Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get
            {
                if (this._SyncRoot == null)
                {
                    // The first caller to set the lock object wins; later callers read that same
                    // object.
                    Interlocked.CompareExchange(ref this._SyncRoot, new object(), null);
                }

                return this._SyncRoot;
            }
        }

        void ICollection.CopyTo(System.Array array, int index)
        {
            if(array == null)
            {
                throw new System.ArgumentNullException("array");
            }

            if(index < 0 || index > array.Length)
            {
                throw new System.ArgumentOutOfRangeException("index");
            }

            if(array.Length - index < this.Count)
            {
                throw new System.ArgumentOutOfRangeException("index");
            }

            // The live window is stored oldest first, so it is copied and then reversed to give
            // newest-first order, matching enumeration.
            System.Array.Copy(this._Items, this._StartingIndex, array, index, this.Count);
            System.Array.Reverse(array, index, this.Count);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new Enumerator(this);
        }

        #endregion

        #region IEnumerable<T> Members

        System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
        {
            return new Enumerator(this);
        }

        #endregion

    }
}
