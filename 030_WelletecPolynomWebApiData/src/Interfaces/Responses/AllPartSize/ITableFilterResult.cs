/*
 * Describes the filter result for one table: its absolute code and, per key, the identifiable
 * objects matched for that column.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Responses.AllPartSize;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Responses.AllPartSize;

[JsonPolymorphic( UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType )]
[JsonDerivedType( typeof( TableFilterResult ) )]

public interface ITableFilterResult
{

    string TableAbsoluteCode { get; set; }
    /// <summary>
    /// A key with an empty list and a missing key are separate states on the wire.
    /// </summary>
    Dictionary<string, List<IIdentifiableObject>> ColumnValues { get; set; }

}
