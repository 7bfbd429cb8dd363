using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Welletec.Collections
{
    /// <summary>
    /// Базовый класс для коллекций с защищенными членами
    /// </summary>
    /// <typeparam name="T">Класс данных коллекции</typeparam>
    public abstract class ProtectedObservableCollection<T> : IEnumerable<T>, IEnumerable, INotifyPropertyChanging, INotifyPropertyChanged, INotifyCollectionChanged where T : class
    {
        #region Fields

        /// <summary>
        /// Коллекция элементов
        /// </summary>
        private readonly ObservableCollection<T> _Items;

        #endregion

        #region Events

        /// <summary>
        /// Событие "Коллекция изменена"
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Событие "Свойство изменено"
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Событие "Свойство изменяется"
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        #endregion

        #region Constructors

        /// <summary>
        /// Создание экземпляра класса
        /// </summary>
        protected ProtectedObservableCollection()
        {
            // Events of the inner collection are forwarded, so subclasses get CollectionChanged
            // for every mutation without raising it themselves.
            this._Items = new ObservableCollection<T>();
            this._Items.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnItemsCollectionChanged);
        }

        /// <summary>
        /// Создание экземпляра класса
        /// </summary>
        /// <param name="items">Список с данными</param>
        protected ProtectedObservableCollection(IEnumerable<T> items)
        {
            // A null sequence yields an empty collection instead of an exception.
            if (items != null)
            {
                // The items are copied into the inner collection; no event is raised for the
                // initial contents, since the handler is attached afterwards.
                this._Items = new ObservableCollection<T>(items);
            }
            else
            {
                this._Items = new ObservableCollection<T>();
            }

            this._Items.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnItemsCollectionChanged);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Количество элементов в коллекции
        /// </summary>
        public int Count
        {
            get
            {
                return this._Items.Count;
            }
        }

        /// <summary>
        /// Элемент по индексу
        /// </summary>
        /// <param name="index">Порядковый номер</param>
        /// <returns>Элемент</returns>
        public T this[int index]
        {
            get
            {
                return this._Items[index];
            }

            // Replacing by index raises a Replace event through the forwarded inner collection,
            // but no Count notification, since the count stays the same.
            protected set
            {
                this._Items[index] = value;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Проверка наличия в коллекции
        /// </summary>
        /// <param name="item">Объект</param>
        /// <returns>True - если объект находится в коллекции, иначе - False</returns>
        public bool Contains(T item)
        {
            return this._Items.Contains(item);
        }

        /// <summary>
        /// Возвращает перечислитель элементов коллекции
        /// </summary>
        /// <returns>Перечислитель</returns>
        public IEnumerator<T> GetEnumerator()
        {
            return this._Items.GetEnumerator();
        }

        /// <summary>
        /// Индекс в списке элементов
        /// </summary>
        /// <param name="item">Объект элемента</param>
        /// <returns>Порядковый номер элемента</returns>
        public int IndexOf(T item)
        {
            return this._Items.IndexOf(item);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Добавление элемента в конец коллекции
        /// </summary>
        /// <param name="item">Объект элемента</param>
        protected virtual void Add(T item)
        {
            // Count notifications are raised here by hand; CollectionChanged comes from the inner
            // collection between them.
            this.OnPropertyChanging("Count");

            this._Items.Add(item);

            this.OnPropertyChanged("Count");
        }

        /// <summary>
        /// Очистка коллекции
        /// </summary>
        protected void Clear()
        {
            // Clear raises Reset through the inner collection but no Count notification, unlike
            // Add, Insert and Remove.
            this._Items.Clear();
        }

        /// <summary>
        /// Добавление элемента в коллекцию
        /// </summary>
        /// <param name="index">Порядковый номер</param>
        /// <param name="item">Объект элемента</param>
        protected virtual void Insert(int index, T item)
        {
            this.OnPropertyChanging("Count");

            this._Items.Insert(index, item);

            this.OnPropertyChanged("Count");
        }

        /// <summary>
        /// Перемещение элемента
        /// </summary>
        /// <param name="oldIndex">Старый порядковый номер</param>
        /// <param name="newIndex">Новый порядковый номер</param>
        protected void Move(int oldIndex, int newIndex)
        {
            // Move raises a Move event only; the count is unchanged.
            this._Items.Move(oldIndex, newIndex);
        }

        /// <summary>
        /// Событие вызывается после завершения операции с коллекцией
        /// </summary>
        /// <param name="action">Действие</param>
        /// <param name="items">Элементы</param>
        protected void OnCollectionChanged(NotifyCollectionChangedAction action, IList<T> items)
        {
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(action, items != null ? (IList)new List<T>(items) : null));
            }
        }

        /// <summary>
        /// Событие вызывается после завершения операции с коллекцией
        /// </summary>
        /// <param name="action">Действие</param>
        /// <param name="item">Элемент</param>
        protected void OnCollectionChanged(NotifyCollectionChangedAction action, T item)
        {
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(action, item));
            }
        }

        /// <summary>
        /// Событие изменения значения показателя
        /// </summary>
        /// <param name="name">Название показателя</param>
        protected void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Событие перед изменением значения показателя
        /// </summary>
        /// <param name="name">Название показателя</param>
        protected void OnPropertyChanging(string name)
        {
            if (this.PropertyChanging != null)
            {
                this.PropertyChanging(this, new PropertyChangingEventArgs(name));
            }
        }

        /// <summary>
        /// Удаление элемента
        /// </summary>
        /// <param name="item">Объект элемента</param>
        protected virtual bool Remove(T item)
        {
            // Changing is raised even when the item is absent; Changed follows only on success.
            this.OnPropertyChanging("Count");

            var result = this._Items.Remove(item);

            if (result)
            {
                this.OnPropertyChanged("Count");
            }

            return result;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Событие вызывается после завершения операции с коллекцией
        /// </summary>
        /// <param name="e">Аргумент события</param>
        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, e);
            }
        }

        /// <summary>
        /// Событие изменения коллекции
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргумент события</param>
        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The inner collection's arguments are passed on unchanged, with this collection as
            // the sender.
            this.OnCollectionChanged(e);
        }

        #endregion

        #region IEnumerable methods

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._Items.GetEnumerator();
        }

        #endregion

        #endregion
    }
}
