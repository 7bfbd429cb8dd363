using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Welletec.Measurements
{
	/// <summary>
	/// Представляет коллекцию единиц измерений, доступ к которым осуществляется по имени.
	/// </summary>
	public sealed class UnitCollection : IEnumerable<Unit>
	{
		private readonly OrderedDictionary _Units;

		/// <summary>
		/// Создаёт новый экземпляр <see cref="UnitCollection"/> и инициализирует его элементы переданными значениями.
		/// </summary>
		/// <param name="units">Значения для инициализации коллекции.</param>
		internal UnitCollection(IEnumerable<Unit> units)
		{
			// Unlike NatureCollection, a null source throws here.
			_Units = new();
			foreach (var item in units)
			{
				// Add throws on a duplicate Id.
				_Units.Add(item.Id, item);
			}
		}

		/// <summary>
		/// Возвращает количество элементов коллекции.
		/// </summary>
		public int Count => _Units.Count;

		/// <summary>
		/// Возвращает элемент коллекции с индексом <paramref name="index"/>.
		/// </summary>
		/// <param name="index">Индекс элемента.</param>
		/// <returns>Искомый элемент или <c>null</c>, если элемент не найден.</returns>
		public Unit this[int index] => (Unit)_Units[index];

		/// <summary>
		/// Возвращает элемент коллекции по его идентификатору.
		/// </summary>
		/// <param name="id">Идентификатор элемента.</param>
		/// <returns>Искомый элемент или <c>null</c>, если элемент не найден.</returns>
		public Unit this[string id]
		{
			get
			{
				// Upper-cased before lookup, so stored Ids must be upper case to be found. A null
				// id throws.
				id = id.ToUpper();
				// Returns null for an unknown id.
				return !_Units.Contains(id) ? null : (Unit)_Units[id];
			}
		}

		/// <summary>
		/// Возвращает перечислитель, осуществляющий обход экземпляра коллекции <see cref="UnitCollection"/>.
		/// </summary>
		/// <returns><see cref="IEnumerator{T}"/>.</returns>
		public IEnumerator<Unit> GetEnumerator()
        {
			return _Units.Values.Cast<Unit>().GetEnumerator();
        }

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _Units.Values.Cast<Unit>().GetEnumerator();
		}
    }
}
