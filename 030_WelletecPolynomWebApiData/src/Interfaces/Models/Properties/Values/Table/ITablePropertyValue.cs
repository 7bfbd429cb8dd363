/*
 * Declares the property value for table properties, whose payload is an ITableValue with columns
 * and rows.
 */
using Welletec.Polynom.Web.Api.Data.Models;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values.Table;

[JsonDerivedType(typeof(TablePropertyValue))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface ITablePropertyValue : IPropertyValue
{
    /// <summary>
    /// May be null, so callers must check it before reading columns or rows.
    /// </summary>
    ITableValue? Value { get; set; }
}
