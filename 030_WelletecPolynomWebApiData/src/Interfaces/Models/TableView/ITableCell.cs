/*
 * One table cell, linking a column reference to the property value it shows. Both are held as
 * identified objects rather than full models.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;

/// <summary>
/// TableCell is the registered implementation; others fall back to these members.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.TableView.TableCell))]
public interface ITableCell : IAccessControlObject
{
	/// <summary>
	/// table column
	/// </summary>
	IIdentifiableObject Column { get; set; }

	/// <summary>
	/// Property value
	/// </summary>
	IIdentifiableObject PropertyValue { get; set; }
}
