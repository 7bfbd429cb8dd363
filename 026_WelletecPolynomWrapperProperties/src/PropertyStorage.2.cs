/*
 * Keeps properties in two parallel collections: an ordered list and a map from each qualifier to
 * the property paired with its snapshot. Add, AddOrUpdate, Remove and Clear change both
 * collections together, so lookups by qualifier and walks through the list stay in step. The copy
 * and merge constructors build new containers that hold the same property and snapshot objects.
 * Clone goes through the protected copy constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

namespace Welletec.Polynom.Wrapper.Properties
{
	public class PropertyStorage : IPropertyStorage
	{
		private readonly List<IProperty> _properties;

		public List<IProperty> Properties => _properties;

		public PropertyStorage()
		{
			_properties = new List<IProperty>();
			PropertiesByIds = new Dictionary<IPropertyQualifier, KeyValuePair<IProperty, IPropertySnapshot>>();
		}

		protected PropertyStorage(IPropertyStorage other)
		{
			_properties = new List<IProperty>(other.Properties);
			PropertiesByIds = new Dictionary<IPropertyQualifier, KeyValuePair<IProperty, IPropertySnapshot>>(other.PropertiesByIds);
		}

		public PropertyStorage(IPropertyStorage storage, IPropertyStorage otherStorage)
		{
			// Union drops properties that are equal under the default comparer and keeps the first
			// storage's order, followed by the second storage's new entries.
			_properties = new List<IProperty>(storage.Properties.Union(otherStorage.Properties));

			PropertiesByIds = new Dictionary<IPropertyQualifier, KeyValuePair<IProperty, IPropertySnapshot>>(storage.PropertiesByIds);

			foreach (var propertyQualifier in otherStorage.PropertiesByIds)
			{
				// Entries from the first storage win: a qualifier present in both keeps the first
				// storage's property and snapshot.
				if (!PropertiesByIds.ContainsKey(propertyQualifier.Key))
				{
					PropertiesByIds.Add(propertyQualifier.Key, propertyQualifier.Value);
				}
			}
		}

		public Dictionary<IPropertyQualifier, KeyValuePair<IProperty, IPropertySnapshot>> PropertiesByIds { get; }

		public int Count => _properties.Count;

		public IProperty? this[IPropertyQualifier propertyQualifier]
		{
			get
			{
				// An unknown qualifier yields null here, whereas GetPropertyValueSnapshot throws.
				return PropertiesByIds.TryGetValue(propertyQualifier, out KeyValuePair<IProperty, IPropertySnapshot> property)
					? property.Key
					: null;
			}
		}

		// <summary>Добавить свойство.</summary>
		// <param name="property">Свойство.</param>
		// <param name="snapshot">Значение снэпшота.</param>
		public void Add(IProperty property, IPropertySnapshot snapshot)
		{
			_properties.Add(property);
			// Dictionary.Add throws for a qualifier that is already stored; AddOrUpdate is the
			// path for replacing an entry.
			PropertiesByIds.Add(property.Qualifier, new KeyValuePair<IProperty, IPropertySnapshot>(property, snapshot));
		}

		// <summary>Добавить или обновить.</summary>
		// <param name="property">Свойство.</param>
		// <param name="snapshot">Значение свойства.</param>
		public void AddOrUpdate(IProperty property, IPropertySnapshot snapshot)
		{
			// A property already stored under the same qualifier is replaced in place in the list,
			// so the list and the map keep one entry per qualifier.
			int index = PropertiesByIds.TryGetValue(property.Qualifier, out var existing)
				? _properties.IndexOf(existing.Key)
				: -1;
			// The index is -1 when the qualifier is new or its old property is no longer in the
			// list; in that case the property is appended only if the list does not already hold
			// it.
			if (index >= 0)
			{
				_properties[index] = property;
			}
			else if (!_properties.Contains(property))
			{
				_properties.Add(property);
			}
			// The indexer assignment overwrites the snapshot whether the qualifier is new or
			// existing.
			PropertiesByIds[property.Qualifier] = new KeyValuePair<IProperty, IPropertySnapshot>(property, snapshot);
		}

		// <summary>Удалить свойство.</summary>
		// <param name="propertyQualifier">Идентификатор свойства.</param>
		public void Remove(IPropertyQualifier propertyQualifier)
		{
			if (PropertiesByIds.TryGetValue(propertyQualifier, out var all))
			{
				var property = all.Key;
				// List.Remove takes out only the first equal occurrence.
				_properties.Remove(property);
				PropertiesByIds.Remove(propertyQualifier);
			}
		}

		// <summary>Очистить.</summary>
        public void Clear()
		{
			_properties.Clear();
			PropertiesByIds.Clear();
		}

		// <summary>Получить снимок свойства.</summary>
		// <param name="propertyQualifier">Идентификатор свойства.</param>
		// <returns>Снэпшот свойства.</returns>
		public IPropertySnapshot GetPropertyValueSnapshot(IPropertyQualifier propertyQualifier)
		{
			// This indexer throws KeyNotFoundException for a qualifier that is not stored.
			var all = PropertiesByIds[propertyQualifier];
			return all.Value;
		}

		// <summary>Склонировать.</summary>
		// <returns>Склонированное хранилище свойств.</returns>
		public IPropertyStorage Clone()
		{
			return new PropertyStorage(this);
		}
	}
}
