/*
 * Holds the body of a table value as a column list and a row list. It is carried by
 * ITablePropertyValue.Value rather than being a property value itself.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonDerivedType(typeof(TableValue))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface ITableValue
{
    /// <summary>
    /// Columns are kept only as identifiable references, not as full column objects.
    /// </summary>
    List<IIdentifiableObject> Columns { get; set; }
    List<ITablePropertyRow> Rows { get; set; }
}
