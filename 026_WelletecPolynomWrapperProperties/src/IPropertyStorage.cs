using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// Interface that provides methods for storing the prop.
/// </summary>
public interface IPropertyStorage
{
	/// <summary>
	/// Gets the properties.
	/// </summary>
	List<IProperty> Properties { get; }
	/// <summary>
	/// Gets the PropertiesByIds.
	/// </summary>
	Dictionary<IPropertyQualifier, KeyValuePair<IProperty, IPropertySnapshot>> PropertiesByIds { get; }

	/// <summary>
	/// Gets the property by property qualifier.
	/// </summary>
	/// <param name="propertyQualifier">Property qualifier.</param>
	/// <returns>Returns the property.</returns>
	IProperty this[IPropertyQualifier propertyQualifier] { get; }

	/// <summary>
	/// Adds the property to storage.
	/// </summary>
	/// <param name="property">Property.</param>
	/// <param name="snapshot">The property snapshot.</param>
	void Add(IProperty property, IPropertySnapshot snapshot);

	/// <summary>
	/// Adds or update the property in storage.
	/// </summary>
	/// <param name="property">Property.</param>
	/// <param name="snapshot">The property snapshot.</param>
	void AddOrUpdate(IProperty property, IPropertySnapshot snapshot);

	/// <summary>
	/// Removes the property from the storage.
	/// </summary>
	/// <param name="propertyQualifier">Property qualifier.</param>
	void Remove(IPropertyQualifier propertyQualifier);

	/// <summary>
	/// Returns the property value snapshot by the property qualifier.
	/// </summary>
	/// <param name="propertyIdentifier">Property qualifier.</param>
	/// <returns>Return the property value snapshot by the property qualifier.</returns>
	IPropertySnapshot GetPropertyValueSnapshot(IPropertyQualifier propertyIdentifier);

	/// <summary>
	/// Clones the properties storage.
	/// </summary>
	/// <returns>Clones the interface and returns it.</returns>
	IPropertyStorage Clone();

	/// <summary>
	/// Clears the storage.
	/// </summary>
	void Clear();
}
