/*
 * Column settings for a hierarchical table. IsOverridden and Inherit flag how these settings
 * relate to settings defined elsewhere, and InheritedFrom names the classified object they come
 * from. TableColumnDefinitions lists the columns, each pairing a property qualifier with a measure
 * unit.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;

/// <summary>
/// An unregistered implementation serializes with these members plus those of both base interfaces.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.TableView.HierarchicalTableSettings))]
public interface IHierarchicalTableSettings : IAccessControlObject, IMeasureEntityContainer
{
	/// <summary>
	/// Overridden
	/// </summary>
	public bool IsOverridden { get; set; }

	/// <summary>
	/// Inherited
	/// </summary>
	public bool Inherit { get; set; }

	/// <summary>
	/// Inherited from
	/// </summary>
	public IClassifiableObject InheritedFrom { get; set; }
	
	/// <summary>
	/// Table columns
	/// </summary>
	List<ITableColumnDefinition> TableColumnDefinitions { get; set; }
}
