using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

#nullable enable

namespace Welletec.Polynom.Wrapper.Properties {
	/// <summary>
	/// Хранилище свойств сущности
	/// </summary>
	public class PropertyStorage : IPropertyStorage {
		/// <summary>
		/// список свойств сущности
		/// </summary>
		private readonly List<IProperty> _properties;

		/// <summary>
		/// все свойства
		/// </summary>
		public Dictionary<IPropertyQualifier, KeyValuePair<IProperty, IPropertySnapshot>> PropertiesByIds { get; }

		/// <inheritdoc/>
		public IProperty? this[IPropertyQualifier propertyQualifier] {
			// A missing qualifier gives null here, whereas GetPropertyValueSnapshot throws for the
			// same case.
			get {
				if(!PropertiesByIds.TryGetValue(propertyQualifier, out var property)) {
					return null;
				}
				return property.Key;
			}
		}

		/// <summary>
		/// конструктор хранилища свойств
		/// </summary>
		public PropertyStorage() {
			_properties = new();
			PropertiesByIds = new();
		}

		/// <summary>
		/// конструктор хранилища свойств
		/// </summary>
		/// <param name="other">хранилище свойств, из которого копируется содержимое</param>
		protected PropertyStorage(IPropertyStorage other) {
			// Only the list and dictionary are copied; the properties and snapshots are shared
			// with the source storage.
			_properties = new(other.Properties);
			PropertiesByIds = new(other.PropertiesByIds);
		}

		/// <summary>
		/// конструктор хранилища свойств
		/// </summary>
		/// <param name="storage">хранилище свойств, в которое будут добавлены свойства из переданного хранилища</param>
		/// <param name="otherStorage">хранилище свойств, из которого будут скопированы свойства</param>
		public PropertyStorage(IPropertyStorage storage, IPropertyStorage otherStorage) {
			// Union drops repeated properties and keeps storage's order first; for a qualifier
			// present in both storages, the entry from storage wins.
			_properties = new(storage.Properties.Union(otherStorage.Properties));
			PropertiesByIds = new(storage.PropertiesByIds);
			foreach(var item in otherStorage.PropertiesByIds) {
				if(!PropertiesByIds.ContainsKey(item.Key)) {
					PropertiesByIds.Add(item.Key, item.Value);
				}
			}
		}

		/// <inheritdoc/>
		public List<IProperty> Properties {
			get => _properties;
		}

		/// <summary>
		/// количество свойств
		/// </summary>
		public int Count => _properties.Count;

		/// <inheritdoc/>
		public void Add(IProperty property, IPropertySnapshot snapshot) {
			_properties.Add(property);
			// Dictionary.Add throws ArgumentException when the qualifier is already present.
			PropertiesByIds.Add(property.Qualifier, new(property, snapshot));
		}

		/// <inheritdoc/>
		public void AddOrUpdate(IProperty property, IPropertySnapshot snapshot) {
			// A property already stored under the same qualifier is replaced at its position in
			// the list, so the list and the map keep one entry per qualifier.
			int index = PropertiesByIds.TryGetValue(property.Qualifier, out var existing)
				? _properties.IndexOf(existing.Key)
				: -1;
			if(index >= 0) {
				_properties[index] = property;
			} else if(!_properties.Contains(property)) {
				_properties.Add(property);
			}
			// Replaces any existing pair for the qualifier.
			PropertiesByIds[property.Qualifier] = new(property, snapshot);
		}

		/// <inheritdoc/>
		public void Remove(IPropertyQualifier propertyQualifier) {
			if(PropertiesByIds.TryGetValue(propertyQualifier, out var pair)) {
				var prop = pair.Key;
				// List.Remove drops only the first equal property.
				_properties.Remove(prop);
				PropertiesByIds.Remove(propertyQualifier);
			}
		}

		/// <inheritdoc/>
		public void Clear() {
			_properties.Clear();
			PropertiesByIds.Clear();
		}

		/// <inheritdoc/>
		public IPropertySnapshot GetPropertyValueSnapshot(IPropertyQualifier propertyQualifier) {
			return PropertiesByIds[propertyQualifier].Value;
		}

		/// <inheritdoc/>
		public IPropertyStorage Clone() => new PropertyStorage(this);
	}
}
