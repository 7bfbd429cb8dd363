using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Welletec.Collections
{
    /// <summary>Представляет сортируемую коллекцию с уведомлениями.</summary>
    /// <typeparam name="TValue">Тип элементов коллекции.</typeparam>
    public class SortedObservableCollection<TValue> : ICollection<TValue>, INotifyPropertyChanged, INotifyCollectionChanged, IList
    {
        #region ItemPropertyChangedEventHandler

        private class ItemPropertyChangedEventHandler
        {
            /// <summary>
            /// The handler holds the collection weakly, so item subscriptions do not keep the
            /// collection alive.
            /// </summary>
            private readonly WeakReference<SortedObservableCollection<TValue>> _Collection;

            public ItemPropertyChangedEventHandler(SortedObservableCollection<TValue> collection)
            {
                this._Collection = new WeakReference<SortedObservableCollection<TValue>>(collection);
            }

            public void AttachTo(INotifyPropertyChanged item)
            {
                if (item == null)
                {
                    return;
                }

                item.PropertyChanged += this.OnItemPropertyChanged;
            }

            public void AttachTo(IEnumerable<INotifyPropertyChanged> items)
            {
                if (items == null)
                {
                    return;
                }

                foreach (var item in items)
                {
                    // Unlike the single-item overload, null elements in the sequence are not
                    // skipped here.
                    item.PropertyChanged += this.OnItemPropertyChanged;
                }
            }

            public void DetachFrom(INotifyPropertyChanged item)
            {
                if (item == null)
                {
                    return;
                }

                item.PropertyChanged -= this.OnItemPropertyChanged;
            }

            public void DetachFrom(IEnumerable<INotifyPropertyChanged> items)
            {
                if (items == null)
                {
                    return;
                }

                foreach (var item in items)
                {
                    item.PropertyChanged -= this.OnItemPropertyChanged;
                }
            }

            private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (this._Collection.TryGetTarget(out var collection))
                {
                    collection.OnItemPropertyChanged(sender, e);
                }
            }
        }

        #endregion

        #region Instance fields and constants

        private readonly List<TValue> _Items;
        private readonly ItemPropertyChangedEventHandler _ItemPropertyChangedEventHandler;

        #endregion

        #region ctors, inits

        /// <summary>Инициализирует новый экземпляр класса <see cref="SortedObservableCollection{TValue}"/>.</summary>
        public SortedObservableCollection()
        {
            this._Items = new List<TValue>();
            this._ItemPropertyChangedEventHandler = new ItemPropertyChangedEventHandler(this);

            this.Comparer = null;
            this.MonitoredParameters = new List<string>();
        }

        /// <summary>Инициализирует новый экземпляр класса <see cref="SortedObservableCollection{TValue}"/>, содержащего элементы копируемой коллекции.</summary>
        /// <param name="source">Коллекция, из которой копируются значения.</param>
        public SortedObservableCollection(IEnumerable<TValue> source)
        {
            this._Items = new List<TValue>(source);
            this._ItemPropertyChangedEventHandler = new ItemPropertyChangedEventHandler(this);

            this.Comparer = null;
            this.MonitoredParameters = new List<string>();

            // This constructor ignores any comparer and sorts with the default ordering, which
            // throws if TValue is not comparable.
            this._Items.Sort();
            this._ItemPropertyChangedEventHandler.AttachTo(this._Items.OfType<INotifyPropertyChanged>());
        }

        /// <summary>Инициализирует новый экземпляр класса <see cref="SortedObservableCollection{TValue}"/>, используя заданный компаратор.</summary>
        /// <param name="comparer">Компаратор, который надо использовать при сравнении элементов.</param>
        public SortedObservableCollection(IComparer<TValue> comparer)
        {
            this._Items = new List<TValue>();
            this._ItemPropertyChangedEventHandler = new ItemPropertyChangedEventHandler(this);

            this.Comparer = comparer;
            this.MonitoredParameters = new List<string>();
        }

        /// <summary>Инициализирует новый экземпляр класса <see cref="SortedObservableCollection{TValue}"/>, содержащего элементы копируемой коллекции и использующего заданный компаратор.</summary>
        /// <param name="source">Коллекция, из которой копируются значения.</param>
        /// <param name="comparer">Компаратор, который надо использовать при сравнении элементов.</param>
        public SortedObservableCollection(IEnumerable<TValue> source, IComparer<TValue> comparer)
        {
            this._Items = new List<TValue>(source);
            this._ItemPropertyChangedEventHandler = new ItemPropertyChangedEventHandler(this);

            this.Comparer = comparer;
            this.MonitoredParameters = new List<string>();

            if (this.Comparer != null)
            {
                this._Items.Sort(this.Comparer);
            }
            else
            {
                this._Items.Sort();
            }

            this._ItemPropertyChangedEventHandler.AttachTo(this._Items.OfType<INotifyPropertyChanged>());
        }

        #endregion

        #region Public events

        /// <summary>Происходит, когда получен сигнал о том, что изменилась коллекция.</summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>Происходит при изменении свойства.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public properties

        /// <summary>Возвращает количество элементов, содержащихся в <see cref="SortedObservableCollection{TValue}"/>.</summary>
        /// <returns>Количество элементов, содержащихся в экземпляре <see cref="SortedObservableCollection{TValue}"/>.</returns>
        public int Count
        {
            get { return this._Items.Count; }
        }

        /// <summary>Получает значение, определяющее, доступна ли только для чтения коллекция <see cref="SortedObservableCollection{TValue}"/>.</summary>
        /// <returns>Значение true, если свойство через указанный интерфейс <see cref="T:System.Collections.Generic.ICollection`1"/> разрешено только для чтения; в противном случае — значение false.</returns>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>Список параметров, изменение которых может привести к пересортировке коллекции. Используйте пустой список, чтобы отслеживать изменения всех параметров.</summary>
        /// <returns>Список имен параметров, изменение которых может привести к пересортировке коллекции.</returns>
        public List<string> MonitoredParameters { get; }

        /// <summary>Возвращает компаратор, который используется для сравнения элементов коллекции.</summary>
        /// <returns>Компаратор, который используется для сравнения элементов коллекции.</returns>
        public IComparer<TValue> Comparer { get; }

        /// <summary>Возвращает элемент по указанному индексу.</summary>
        /// <returns>Элемент с указанным местоположением.</returns>
        /// <param name="index">Индекс нужного элемента.</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException">Для параметра <paramref name="index"/> указано недопустимое значение.</exception>
        public TValue this[int index]
        {
            get { return this._Items[index]; }
            // Setting by index is refused, because placing an item at a chosen index could break
            // the sort order.
            set { throw new NotSupportedException(); }
        }

        #endregion

        #region Public methods

        /// <summary>Добавляет элемент в <see cref="SortedObservableCollection{TValue}"/> на основе текущего компаратора.</summary>
        /// <param name="item">Объект, который требуется добавить в коллекцию.</param>
        /// <exception cref="T:System.ArgumentNullException">Параметр <paramref name="item"/> имеет значение <see langword="null"/>.</exception>
        public void Add(TValue item)
        {
            if (!typeof(TValue).IsValueType && ReferenceEquals(item, null))
            {
                throw new ArgumentNullException("item");
            }

            if (this.Contains(item))
            {
                // Duplicates, as judged by Equals, are rejected rather than stored next to each
                // other.
                throw new DuplicatedItemException();
            }

            // The item goes before the first existing element it compares less than or equal to,
            // so equal keys are inserted ahead of earlier ones.
            var position = this.FindPosition(item);
            this._Items.Insert(position, item);

            // Items that report property changes are subscribed to, so they can be re-sorted when
            // changed.
            this._ItemPropertyChangedEventHandler.AttachTo(item as INotifyPropertyChanged);

            this.OnCollectionChanged(NotifyCollectionChangedAction.Add, item, position);
            this.OnPropertyChanged("Count");
        }

        /// <summary>Удаляет все элементы из <see cref="SortedObservableCollection{TValue}"/>.</summary>
        public void Clear()
        {
            // Items are unsubscribed before the list is emptied, while they can still be
            // enumerated.
            this._ItemPropertyChangedEventHandler.DetachFrom(this._Items.OfType<INotifyPropertyChanged>());

            this._Items.Clear();

            this.OnCollectionReset();
            this.OnPropertyChanged("Count");
        }

        /// <summary>Определяет, содержится ли значение в <see cref="SortedObservableCollection{TValue}"/>.</summary>
        /// <returns>Значение true, если коллекция содержит элемент <paramref name="item"/>; в противном случае — значение false.</returns>
        /// <param name="item">Объект, который требуется найти в <see cref="SortedObservableCollection{TValue}"/>.</param>
        public bool Contains(TValue item)
        {
            return this._Items.Contains(item);
        }

        /// <summary>Копирует элементы <see cref="SortedObservableCollection{TValue}"/> в массив, начиная с указанного индекса массива.</summary>
        /// <param name="array">Одномерный массив <see cref="T:System.Array"/>, полученный из элементов, скопированных из <see cref="SortedObservableCollection{TValue}"/>. В массиве <see cref="T:System.Array"/> должны использоваться индексы, начинающиеся с нуля.</param>
        /// <param name="arrayIndex">Индекс в массиве <paramref name="array"/>, с которого начнется копирование.</param>
        /// <exception cref="T:System.ArgumentNullException">Параметр <paramref name="array"/> имеет значение <see langword="null"/>.</exception>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        ///     <paramref name="arrayIndex"/> меньше нуля.- или -<paramref name="arrayIndex"/> больше или равно длине массива <paramref name="array"/>.</exception>
        /// <exception cref="T:System.ArgumentException">Количество элементов в исходной коллекции <see cref="T:System.Collections.Generic.ICollection`1"/> превышает пространство в массиве <paramref name="array"/>, начиная с <paramref name="arrayIndex"/> и заканчивая последним индексом массива <paramref name="array"/>.</exception>
        public void CopyTo(TValue[] array, int arrayIndex)
        {
            this._Items.CopyTo(array, arrayIndex);
        }

        /// <summary>Определяет индекс указанного элемента.</summary>
        /// <returns>Индекс элемента <paramref name="item"/> в <see cref="SortedObservableCollection{TValue}"/>, если этот элемент найден; в противном случае — -1.</returns>
        /// <param name="item">Объект, который требуется найти в <see cref="SortedObservableCollection{TValue}"/>.</param>
        public int IndexOf(TValue item)
        {
            return this._Items.IndexOf(item);
        }

        /// <summary>Возвращает перечислитель, осуществляющий перебор элементов коллекции <see cref="SortedObservableCollection{TValue}"/>.</summary>
        /// <returns>Перечислитель элементов коллекции.</returns>
        public IEnumerator<TValue> GetEnumerator()
        {
            return this._Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._Items.GetEnumerator();
        }

        /// <summary>Удаляет первое вхождение указанного объекта из <see cref="SortedObservableCollection{TValue}"/>.</summary>
        /// <returns>Значение true, если параметр <paramref name="item"/> успешно удален из <see cref="SortedObservableCollection{TValue}"/>; в противном случае — значение false. Этот метод также возвращает значение false, если параметр <paramref name="item"/> не найден в исходной коллекции <see cref="SortedObservableCollection{TValue}"/>.</returns>
        /// <param name="item">Объект, который требуется удалить из <see cref="SortedObservableCollection{TValue}"/>.</param>
        public bool Remove(TValue item)
        {
            var oldIndex = this.IndexOf(item);
            var result = this._Items.Remove(item);

            if (result)
            {
                // Only a removed item is unsubscribed; a failed removal leaves subscriptions as
                // they are.
                this._ItemPropertyChangedEventHandler.DetachFrom(item as INotifyPropertyChanged);

                this.OnCollectionChanged(NotifyCollectionChangedAction.Remove, item, oldIndex);
                this.OnPropertyChanged("Count");
            }

            return result;
        }

        /// <summary>Сортирует элементы коллекции, используя текущий компаратор.</summary>
        public void Sort()
        {
            if (this.Comparer != null)
            {
                this._Items.Sort(this.Comparer);
            }
            else
            {
                this._Items.Sort();
            }

            // Sort raises Reset because positions may change in many places at once.
            this.OnCollectionReset();
        }

        #endregion

        #region Protected methods

        /// <summary>Вызывает событие <see cref="CollectionChanged"/>.</summary>
        /// <param name="e">Объект <see cref="NotifyCollectionChangedEventArgs"/>, содержащий данные для события.</param>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            this.CollectionChanged?.Invoke(this, e);
        }

        /// <summary>Вызывает событие <see cref="PropertyChanged"/>.</summary>
        /// <param name="e">Объект <see cref="PropertyChangedEventArgs"/>, содержащий данные для события.</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            this.PropertyChanged?.Invoke(this, e);
        }

        #endregion

        #region Private methods

        private void OnCollectionChanged(NotifyCollectionChangedAction action, object item, int index)
        {
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item, index));
        }

        private void OnCollectionReset()
        {
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void OnPropertyChanged(string propertyName)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TValue item;
            if (sender is TValue)
            {
                item = (TValue)sender;
            }
            else
            {
                return;
            }

            // With one item or none, no reordering is possible.
            if (this.Count <= 1)
            {
                return;
            }

            // An empty monitored list means every property counts; a null or empty property name
            // means "all properties changed" and always triggers a re-sort.
            if (this.MonitoredParameters.Any() && !string.IsNullOrEmpty(e.PropertyName) && !this.MonitoredParameters.Contains(e.PropertyName))
            {
                return;
            }

            var oldIndex = this.IndexOf(item);

            if (oldIndex < 0)
            {
                return;
            }

            // FindPosition skips the item's own slot, so the position is computed against the
            // other items.
            var newIndex = this.FindPosition(item);

            if (oldIndex < newIndex)
            {
                // Removing an item that lies before the target shifts the target down one. For
                // example, moving from 1 to a found position of 4 inserts at 3.
                newIndex--;
            }

            if (oldIndex != newIndex)
            {
                this._Items.RemoveAt(oldIndex);

                this._Items.Insert(newIndex, item);

                // A single Move event is raised instead of Remove and Add, so bound views can keep
                // the item's state.
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex));
            }
        }

        private int FindPosition(TValue item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The item's own slot is skipped so an item already in the list is not compared
            // against itself when it is re-sorted.
            var index = this.IndexOf(item);

            var comparer = this.Comparer ?? Comparer<TValue>.Default;

            for (var i = 0; i < this._Items.Count; i++)
            {
                // Ties go in front of the first equal element, so the scan stops at the first
                // element not less than item.
                if (i != index && comparer.Compare(item, this._Items[i]) <= 0)
                {
                    return i;
                }
            }

            // An item greater than every other element goes at the end. The search is a linear
            // scan, so each call costs O(n).
            return this._Items.Count;
        }

        #endregion

        #region IList Members

        object ICollection.SyncRoot
        {
            get
            {
                // List provides its own lock object; this is a fallback for any other list type.
                return (this._Items as ICollection)?.SyncRoot ?? this;
            }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        bool IList.IsFixedSize
        {
            get { return (this._Items as IList).IsFixedSize; }
        }

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            // An array of any other element type is handled by the underlying list.
            if (array is TValue[] array2)
            {
                this.CopyTo(array2, index);
            }
            else
            {
                ((ICollection)this._Items).CopyTo(array, index);
            }
        }

        int IList.Add(object value)
        {
            if (!IsCompatibleObject(value))
            {
                return -1;
            }
            this.Add((TValue)value);
            // The index is looked up again after insertion, since Add does not return the position
            // it used.
            return this.IndexOf((TValue)value);
        }

        bool IList.Contains(object value)
        {
            return IsCompatibleObject(value) && this.Contains((TValue)value);
        }

        int IList.IndexOf(object value)
        {
            if (IsCompatibleObject(value))
            {
                return this.IndexOf((TValue)value);
            }

            return -1;
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        void IList.Remove(object value)
        {
            if (IsCompatibleObject(value))
            {
                this.Remove((TValue)value);
            }
        }

        void IList.RemoveAt(int index)
        {
            var itemToRemove = this._Items[index];
            this.Remove(itemToRemove);
        }

        private static bool IsCompatibleObject(object value)
        {
            // A value is accepted if it is a TValue, or if it is null and TValue is a type that
            // allows null.
            if (!(value is TValue) && ((value != null) || (default(TValue) != null)))
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
