using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;

/// <summary>
/// One filter condition. Both the column and the value are given by identity only; the value may be
/// a dictionary value, a type or a property value.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.TableView.ColumnFilterData))]
public interface IColumnFilterData
{
	/// <summary>
	/// Id of property qualifier or property qualifier value type of the column to find
	/// </summary>
	IIdentifiableObject PropertyQualifier { get; set; }

	/// <summary>
	/// Specified value for filter. Might be dictionary value or type or property value.
	/// </summary>
	IIdentifiableObject Value { get; set; }
}
