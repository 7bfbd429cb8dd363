using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;

/// <summary>
/// One sort condition, identifying the column by its property qualifier and the direction by
/// OrderType.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.TableView.ColumnOrderData))]
public interface IColumnOrderData
{
	/// <summary>
	/// Id of property qualifier or property qualifier value type of the column to sort
	/// </summary>
	IIdentifiableObject PropertyQualifier { get; set; }

	/// <summary>
	/// OrderType
	/// </summary>
	OrderType OrderType { get; set; }
}
