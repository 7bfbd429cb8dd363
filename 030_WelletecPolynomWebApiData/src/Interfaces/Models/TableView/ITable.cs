/*
 * A paged table view: column metadata, data rows, and paging taken from IPaginated.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.TableView.Table))]
public interface ITable : IAccessControlObject, IPropertyOwnerContainer, IPaginated
{
	/// <summary>
	/// Per-column ordering, filter state and measure unit, used to display and query the rows.
	/// </summary>
	List<ITableColumn> Columns { get; set; }

	List<ITableRow> Rows { get; set; }
}
