/*
 * Holds only a property value; unlike ITableCell, it carries no column reference.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;

/// <summary>
/// TableCellValue is the registered implementation; others fall back to this interface.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.TableView.TableCellValue))]
public interface ITableCellValue : IAccessControlObject
{
	/// <summary>
	/// Property value
	/// </summary>
	IIdentifiableObject PropertyValue { get; set; }
}
