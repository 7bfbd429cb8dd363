using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.ItemsSources
{
	/// <summary>
	/// Простой источник элементов <see cref="IElement" />.
	/// </summary>
	/// <seealso cref="ItemsSources.SimpleItemsSource" />
	public class SimpleClassificationItemsSource : SimpleItemsSource
	{
		/// <summary>
		/// Scopes are kept once each; AddScope and AddScopes skip any scope already in the list.
		/// </summary>
		private readonly List<IPropertyOwnerScope> _scopes = new();

		/// <summary>
		/// Конструктор.
		/// </summary>
		public SimpleClassificationItemsSource() : base(null)
		{
		}

		#region Properties
		/// <summary>
		/// Коллекция элементов справочника.
		/// </summary>
		public new IList<IElement> Items
		{
			// Builds a new read-only snapshot on every read, so later additions or removals do not
			// show in a list already obtained, and items that are not IElement are left out.
			get => base.Items.OfType<IElement>().ToList().AsReadOnly();
		}

		/// <summary>
		/// Коллекция источников.
		/// </summary>
		public IList<IPropertyOwnerScope> Scopes => _scopes.AsReadOnly();
		#endregion

		#region Методы для работы с элементами
		/// <summary>
		/// Добавляет элемент в источник.
		/// </summary>
		/// <param name="item">Элемент справочника.</param>
		public void AddElement(IElement item) => Add(item);

		/// <summary>
		/// Добавляет элементы в источник.
		/// </summary>
		/// <param name="items">Список элементов справочника.</param>
		public void AddElements(IEnumerable<IElement> items) => AddRange(items);

		/// <summary>
		/// Удаляет элемент из источника.
		/// </summary>
		/// <param name="item">Элемент справочника.</param>
		public void RemoveElement(IElement item) => RemoveRange((IModelObject)item);

		/// <summary>
		/// Удаляет элементы из источника.
		/// </summary>
		/// <param name="items">Список элементов справочника.</param>
		public void RemoveElements(IEnumerable<IElement> items) => RemoveRange(items);

		/// <summary>
		/// Добавить источник.
		/// </summary>
		/// <param name="linkScope">Источник.</param>
		public void AddScope(ILinkScope linkScope)
		{
			// The cast means an ILinkScope that is not also an IPropertyOwnerScope throws
			// InvalidCastException, while null is quietly ignored.
			if (linkScope is not null && !_scopes.Contains((IPropertyOwnerScope)linkScope))
			{
				_scopes.Add((IPropertyOwnerScope)linkScope);
				this.DoItemsChanged();
			}
		}

		/// <summary>
		/// Добавить источники.
		/// </summary>
		/// <param name="scopes">Коллекция источников.</param>
		public void AddScopes(IEnumerable<IPropertyOwnerScope> scopes)
		{
			if (scopes is null)
			{
				return;
			}

			foreach (var item in scopes)
			{
				if (!_scopes.Contains(item))
				{
					_scopes.Add(item);
					// The change event fires once for each newly added scope, so a batch of three
					// new scopes raises it three times.
					this.DoItemsChanged();
				}
			}
		}

		/// <summary>
		/// Удалить источник.
		/// </summary>
		/// <param name="linkScope">Источник.</param>
		public void RemoveScope(ILinkScope linkScope)
		{
			// A null or unknown scope returns before any work, so its elements are not touched.
			if (linkScope is null ||
				!_scopes.Contains((IPropertyOwnerScope)linkScope))
			{
				return;
			}

			// The cache is shared only within this one removal call.
			var scopesCache = new ScopeTemporaryCacheInformation();
			_scopes.Remove((IPropertyOwnerScope)linkScope);
			// Removing a scope also removes every element owned through that scope's items, even
			// elements that were added on their own or are also reached through a scope that is
			// still held.
			this.RemoveElements(((IPropertyOwnerScope)linkScope).GetPropertyValueOwnersByScopeItems<IElement>(scopesCache));
		}

		/// <summary>
		/// Удалить источники.
		/// </summary>
		/// <param name="scopes">Коллекция источников.</param>
		public void RemoveScopes(IEnumerable<ILinkScope> scopes)
		{
			if(scopes is null)
			{
				return;
			}

			// The input is materialised once so the same scopes are used both for the list removal
			// and for collecting their elements.
			var items = scopes.ToArray();

			foreach (var item in items)
			{
				if(_scopes.Contains((IPropertyOwnerScope)item))
				{
					_scopes.Remove((IPropertyOwnerScope)item);
                }
			}

			var scopesCache = new ScopeTemporaryCacheInformation();
			// Elements are collected from every passed scope, including ones not held in the list,
			// and Distinct keeps each element once before a single removal.
			this.RemoveElements(items.SelectMany(item => ((IPropertyOwnerScope)item).GetPropertyValueOwnersByScopeItems<IElement>(scopesCache)).Distinct());
		}
		#endregion
	}
}
