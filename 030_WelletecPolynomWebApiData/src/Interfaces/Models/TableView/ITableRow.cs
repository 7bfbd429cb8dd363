/*
 * Models one table row as the classification object it belongs to plus its list of cells, with
 * access rights from IClassificationAccessRight.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Models.TableView;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;

/// <summary>
/// TableRow is the only registered implementation, and any other implementation serializes using
/// just this interface's members.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(TableRow))]
public interface ITableRow : IClassificationAccessRight
{
    IClassificationObject Owner { get; set; }

    List<ITableCell> Cells { get; set; }
}
