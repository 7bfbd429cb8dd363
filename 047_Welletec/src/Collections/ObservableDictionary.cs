/*
 * Wraps a private Dictionary and raises change notifications around the mutating calls made
 * through this type. Add, Clear, Remove and the replacing indexer setter raise PropertyChanging
 * for the affected property names before touching the inner dictionary. Once the change has
 * happened they raise PropertyChanged for the same names, then one CollectionChanged event. Reads,
 * lookups and enumeration pass straight through to the inner dictionary without events. The
 * explicit pair-based ICollection members route adds, clears and removals back through the public
 * methods, so those paths notify too.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Welletec.Collections
{
    /// <summary>
    /// Предоставляет реализацию словаря с уведомлениями.
    /// </summary>
    /// <typeparam name="TKey">Тип ключей.</typeparam>
    /// <typeparam name="TValue">Тип значений.</typeparam>
    [System.Diagnostics.DebuggerDisplay("Count={Count}")]
    public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, 
                                                      INotifyCollectionChanged,
                                                      INotifyPropertyChanged, 
                                                      INotifyPropertyChanging
    {
        #region Fields

        /// <summary>
        /// Коллекция ключей и значений.
        /// </summary>
        private readonly Dictionary<TKey, TValue> _Dictionary;

        #endregion

        #region Events

        /// <summary>
        /// Происходит при изменении коллекции.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Происходит при изменении свойства объекта.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Происходит перед изменением свойства объекта.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        #endregion

        #region Constructors

        /// <summary>
        /// Создание экземпляра класса.
        /// </summary>
        public ObservableDictionary()
        {
            // The inner dictionary uses the default equality comparer for TKey, so key matching
            // everywhere here follows TKey's Equals and GetHashCode.
            this._Dictionary = new Dictionary<TKey, TValue>();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Количество элементов.
        /// </summary>
        public int Count
        {
            get
            {
                return this._Dictionary.Count;
            }
        }

        /// <summary>
        /// Возвращает коллекцию ключей.
        /// </summary>
        public ICollection<TKey> Keys
        {
            get
            {
                // Returns the inner dictionary's own key collection, a read-only view that
                // reflects later changes but raises no events of its own.
                return this._Dictionary.Keys;
            }
        }

        /// <summary>
        /// Возвращает коллекцию значений.
        /// </summary>
        public ICollection<TValue> Values
        {
            get
            {
                return this._Dictionary.Values;
            }
        }

        /// <summary>
        /// Возвращает или задает значение по указанному ключу.
        /// </summary>
        /// <param name="key">Ключ.</param>
        /// <returns>Значение.</returns>
        public TValue this[TKey key]
        {
            get
            {
                // A missing key throws KeyNotFoundException from the inner dictionary; TryGetValue
                // probes without an exception.
                return this._Dictionary[key];
            }
            set
            {
                // An absent key turns the assignment into a full Add with all its notifications; a
                // null key already throws here, from the inner ContainsKey.
                if (!this._Dictionary.ContainsKey(key))
                {
                    this.Add(key, value);
                    return;
                }

                // Replacing a value leaves Count and Keys unchanged, so only Values is announced.
                this.OnPropertyChanging("Values");

                // The previous value is read before the overwrite so the Replace event can report
                // it as the old item.
                TValue item = this._Dictionary[key];
                this._Dictionary[key] = value;

                this.OnPropertyChanged("Values");
                // The Replace event carries the new and previous key/value pairs, matching the
                // enumerated items.
                if (this.CollectionChanged != null)
                {
                    this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Replace,
                        new KeyValuePair<TKey, TValue>(key, value),
                        new KeyValuePair<TKey, TValue>(key, item)));
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Добавление элемента по ключу со значением. 
        /// </summary>
        /// <param name="key">Ключ.</param>
        /// <param name="value">Значение.</param>
        public void Add(TKey key, TValue value)
        {
            // Null and duplicate keys are rejected before any notification, so a failed Add raises
            // no events.
            if (key == null)
            {
                throw new System.ArgumentNullException("key");
            }

            if (this._Dictionary.ContainsKey(key))
            {
                throw new System.ArgumentException("key");
            }

            // Every PropertyChanging call precedes the mutation and every PropertyChanged follows
            // it, so listeners see the old state first and the new state second; "Items[]" is the
            // name used for the indexer.
            this.OnPropertyChanging("Count");
            this.OnPropertyChanging("Items[]");
            this.OnPropertyChanging("Keys");
            this.OnPropertyChanging("Values");

            this._Dictionary.Add(key, value);

            this.OnPropertyChanged("Count");
            this.OnPropertyChanged("Items[]");
            this.OnPropertyChanged("Keys");
            this.OnPropertyChanged("Values");

            // The Add event carries only the key, without the value or an index.
            this.OnCollectionChanged(NotifyCollectionChangedAction.Add, key);
        }

        /// <summary>
        /// Возвращает признак наличия ключа.
        /// </summary>
        /// <param name="key">Ключ.</param>
        /// <returns>True, если ключ найден.</returns>
        public bool ContainsKey(TKey key)
        {
            return this._Dictionary.ContainsKey(key);
        }

        /// <summary>
        /// Очистка коллекции.
        /// </summary>
        public void Clear()
        {
            // There is no emptiness check: clearing an already empty dictionary still raises every
            // notification and a Reset event.
            this.OnPropertyChanging("Count");
            this.OnPropertyChanging("Items[]");
            this.OnPropertyChanging("Keys");
            this.OnPropertyChanging("Values");

            this._Dictionary.Clear();

            this.OnPropertyChanged("Count");
            this.OnPropertyChanged("Items[]");
            this.OnPropertyChanged("Keys");
            this.OnPropertyChanged("Values");

            // Reset carries no items, so listeners must re-read the whole dictionary.
            this.OnCollectionChanged(NotifyCollectionChangedAction.Reset);
        }

        /// <summary>
        /// Удаление элемента по ключу.
        /// </summary>
        /// <param name="key">Ключ.</param>
        /// <returns>True, если элемент был успешно удален, иначе - false.</returns>
        public bool Remove(TKey key)
        {
            if (key == null)
            {
                throw new System.ArgumentNullException("key");
            }

            this.OnPropertyChanging("Count");
            this.OnPropertyChanging("Items[]");
            this.OnPropertyChanging("Keys");
            this.OnPropertyChanging("Values");

            // The index is the key's position in the key enumeration taken before removal, found
            // by copying all keys to an array; for keys enumerating as a, b, c, removing b reports
            // index 1.
            int index = System.Array.IndexOf(this._Dictionary.Keys.ToArray(), key);

            bool result = this._Dictionary.Remove(key);

            // PropertyChanged and the Remove event follow only an actual removal; the return value
            // tells the caller which case happened.
            if (result)
            {
                this.OnPropertyChanged("Count");
                this.OnPropertyChanged("Items[]");
                this.OnPropertyChanged("Keys");
                this.OnPropertyChanged("Values");

                this.OnCollectionChanged(NotifyCollectionChangedAction.Remove, key, index);
            }

            return result;
        }

        /// <summary>
        /// Возвращает признак успешной попытки получения значения по ключу.
        /// </summary>
        /// <param name="key">Ключ.</param>
        /// <param name="value">Значение.</param>
        /// <returns>True, если элемент был успешно найден и получен, иначе - false.</returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            // When the key is missing, value receives default(TValue) and the result is false.
            return this._Dictionary.TryGetValue(key, out value);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Passes item as the new item and oldValue as the old one; this constructor form of
        /// NotifyCollectionChangedEventArgs accepts only the Replace action.
        /// </summary>
        protected void OnCollectionChanged(NotifyCollectionChangedAction action, TKey item, TValue oldValue)
        {
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(action, item, oldValue));
            }
        }

        /// <summary>
        /// Single item with a position; Remove passes the index the key held before removal.
        /// </summary>
        protected void OnCollectionChanged(NotifyCollectionChangedAction action, TKey item, int index)
        {
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(action, item, index));
            }
        }

        /// <summary>
        /// Single item without a position, so listeners see a starting index of -1.
        /// </summary>
        protected void OnCollectionChanged(NotifyCollectionChangedAction action, TKey item)
        {
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(action, item));
            }
        }

        /// <summary>
        /// The action-only constructor accepts only Reset.
        /// </summary>
        protected void OnCollectionChanged(NotifyCollectionChangedAction action)
        {
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(action));
            }
        }

        /// <summary>
        /// Each raiser does nothing when no handler is attached.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void OnPropertyChanging(string propertyName)
        {
            if (this.PropertyChanging != null)
            {
                this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        #endregion

        #region IDictionary<TKey, TValue> members

        int ICollection<KeyValuePair<TKey, TValue>>.Count
        {
            get 
            { 
                return ((ICollection<KeyValuePair<TKey, TValue>>)this._Dictionary).Count; 
            }
        }

        /// <summary>
        /// Passes on the inner dictionary's value, false, so pair-based callers treat this
        /// collection as writable.
        /// </summary>
        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
        {
            get 
            { 
                return ((ICollection<KeyValuePair<TKey, TValue>>)this._Dictionary).IsReadOnly; 
            }
        }

        /// <summary>
        /// Pair adds go through the public Add and get its null, duplicate and notification
        /// handling.
        /// </summary>
        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            this.Add(item.Key, item.Value);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Clear()
        {
            this.Clear();
        }

        /// <summary>
        /// Matches only when both key and value equal a stored pair.
        /// </summary>
        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)this._Dictionary).Contains(item);
        }

        /// <summary>
        /// Copies pairs in the inner dictionary's enumeration order and raises no events.
        /// </summary>
        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)this._Dictionary).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Removes only when the stored value equals the given one under the default comparer; with
        /// 1→"a" stored, removing (1,"b") returns false and raises nothing. A match delegates to
        /// Remove(key), so the usual notifications fire.
        /// </summary>
        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            if (this._Dictionary.ContainsKey(item.Key) && 
                EqualityComparer<TValue>.Default.Equals(this._Dictionary[item.Key], item.Value))
            {
                return this.Remove(item.Key);
            }

            return false;
        }

        #endregion 

        #region IEnumerable members

        /// <summary>
        /// Both enumerators are the inner dictionary's own, so order and behavior under concurrent
        /// changes are those of Dictionary.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<KeyValuePair<TKey, TValue>>)this._Dictionary).GetEnumerator();
        }

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            return ((IEnumerable<KeyValuePair<TKey, TValue>>)this._Dictionary).GetEnumerator();
        }

        #endregion 
    }
}
