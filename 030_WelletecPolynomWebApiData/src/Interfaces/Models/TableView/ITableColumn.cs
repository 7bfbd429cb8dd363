using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;

/// <summary>
/// Column metadata combining sort direction, filter state and display unit. IsFiltered and
/// CanFilter are separate flags, and Filter holds text criteria while FilterValue holds an
/// identity-based value.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.TableView.TableColumn))]
public interface ITableColumn : IAccessControlObject
{
	/// <summary>
	/// Sort by column
	/// </summary>
	OrderType OrderType { get; set; }

	/// <summary>
	/// Property type
	/// </summary>
	INamedObject Contract { get; set; }

	/// <summary>
	/// Property definition
	/// </summary>
	IPropertyDefinitionBase Definition { get; set; }

	/// <summary>
	/// Column name
	/// </summary>
	string DisplayName { get; set; }

	/// <summary>
	/// Criteria for filtering by column
	/// </summary>
	string Filter { get; set; }

	/// <summary>
	/// Value for filtering by column
	/// </summary>
	IIdentifiableObject FilterValue { get; set; }

	/// <summary>
	/// Whether the column is filtered
	/// </summary>
	bool IsFiltered { get; set; }

	/// <summary>
	/// Measure unit
	/// </summary>
	IMeasureUnit MeasureUnit { get; set; }

	/// <summary>
	/// Property qualifier
	/// </summary>
	IIdentifiableObject PropertyQualifier { get; set; }
	
	/// <summary>
	/// Is the column enabled for filtering
	/// </summary>
	bool CanFilter { get; set; }
}
