using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.ItemsSources
{
	/// <summary>
	/// Простой источник.
	/// </summary>
	/// <seealso cref="Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.ItemsSources.CustomItemsSource" />
	public abstract class SimpleItemsSource : CustomItemsSource
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="context">Владелец значения свойства.</param>
		protected SimpleItemsSource(object context)
			: base(context)
		{
		}

		#region Private Methods
		/// <summary>
		/// The signal flag lets Assign suppress this notification and raise its own single event;
		/// the count comparison keeps a batch of only null or duplicate items from raising any
		/// event.
		/// </summary>
		private void AddRange(IEnumerable<IModelObject> items, bool signal)
		{
			var number = _items.Count;

			foreach (var i in items)
			{
				if (i is not null && !_items.Contains(i))
				{
					_items.Add(i);
				}
			}

			if (signal && number != _items.Count)
			{
				this.DoItemsChanged();
			}
		}
		#endregion

		#region Override public methods
		/// <summary>
		/// Добавить элемент в источник.
		/// </summary>
		/// <param name="item">Добавляемый элемент.</param>
		public override void Add(IModelObject item)
		{
			if (item is not null && !_items.Contains(item))
			{
				_items.Add(item);
				this.DoItemsChanged();
			}
		}

		/// <summary>
		/// Добавить диапазон элементов в источник.
		/// </summary>
		/// <param name="items">Добавляемый диапазон элементов.</param>
		public override void AddRange(IEnumerable<IModelObject> items)
		{
			this.AddRange(items, true);
		}

		/// <summary>
		/// Очистить значения и задать новые.
		/// </summary>
		/// <param name="items">Коллекция нового источника данных.</param>
		public override void Assign(IEnumerable<IModelObject> items)
		{
			// Clearing first and adding without a signal means exactly one change event for the
			// whole replacement, even when the new items match the old ones.
			_items.Clear();
			this.AddRange(items, false);
			this.DoItemsChanged();
		}

		/// <summary>
		/// Удалить элемент из источника.
		/// </summary>
		/// <param name="item">Удаляемый элемент.</param>
		public override void RemoveRange(IModelObject item)
		{
			if (_items.Contains(item))
			{
				_items.Remove(item);
				this.DoItemsChanged();
			}
		}

		/// <summary>
		/// Удалить диапазон элементов из источника.
		/// </summary>
		/// <param name="items">Удаляемый диапазон элементов.</param>
		public override void RemoveRange(IEnumerable<IModelObject> items)
		{
			// Nothing happens, and no event fires, unless at least one passed item is present;
			// Except also removes any duplicates left in the remaining list.
			if (_items.Intersect(items).Any())
			{
				var result = _items.Except(items).ToList();
				this.Assign(result);
			}
		}

		/// <summary>
		/// Очистить источник от всех значений.
		/// </summary>
		public override void Clear()
		{
			// An already empty source raises no change event.
			if (_items.Count > 0)
			{
				_items.Clear();
				this.DoItemsChanged();
			}
		}
		#endregion
	}
}
