using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Welletec.Measurements
{
    /// <summary>
    /// Представляет коллекцию природ величин, доступ к которым осуществляется по имени.
    /// </summary>
    public sealed class NatureCollection : IEnumerable<Nature>
    {
        /// <summary>
        /// Keyed by Id and kept in insertion order, so both index and key lookups work.
        /// </summary>
        private readonly OrderedDictionary _Natures;

        /// <summary>
        /// Создаёт новый экземпляр <see cref="NatureCollection"/> и инициализирует его свойства переданными значениями.
        /// </summary>
        internal NatureCollection()
        {
            _Natures = new();
        }

        /// <summary>
        /// Создаёт новый экземпляр <see cref="NatureCollection"/> и инициализирует его элементы переданными значениями.
        /// </summary>
        /// <param name="natures">Значения для инициализации коллекции.</param>
        internal NatureCollection(IEnumerable<Nature> natures) : this()
        {
            // A null source gives an empty collection instead of an exception.
            if (natures is null)
            {
                return;
            }
            foreach (var item in natures)
            {
                // OrderedDictionary.Add throws on a duplicate Id, so the source must hold unique
                // identifiers.
                _Natures.Add(item.Id, item);
            }
        }

        /// <summary>
        /// Возвращает количество элементов коллекции.
        /// </summary>
        public int Count => _Natures.Count;

        /// <summary>
        /// Возвращает элемент коллекции.
        /// </summary>
        /// <param name="index">Индекс элемента.</param>
        /// <returns>Искомый элемент или <c>null</c>, если элемент не найден.</returns>
        public Nature this[int index] => (Nature)_Natures[index];

        /// <summary>
        /// Возвращает элемент коллекции.
        /// </summary>
        /// <param name="id">Идентификатор элемента.</param>
        /// <returns>Искомый элемент или <c>null</c>, если элемент не найден.</returns>
        public Nature this[string id]
        {
            get
            {
                // The key is upper-cased before lookup, so this finds only items whose stored Id
                // is already upper case. A null id throws here.
                id = id.ToUpper();
                // Returns null for an unknown id instead of throwing.
                return !_Natures.Contains(id) ? null : (Nature)_Natures[id];
            }
        }

        /// <summary>
        /// Возвращает перечислитель, осуществляющий обход экземпляра коллекции <see cref="NatureCollection"/>.
        /// </summary>
        /// <returns><see cref="IEnumerator{T}"/>.</returns>
        public IEnumerator<Nature> GetEnumerator()
        {
            return _Natures.Values.Cast<Nature>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _Natures.Values.Cast<Nature>().GetEnumerator();
        }
    }
}
