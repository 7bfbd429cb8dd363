/*
 * Asks for the filter values of one table column, selected by the qualifier of that column's
 * property.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;

/// <summary>
/// It inherits no request interface, so PropertyQualifier is its whole contract.
/// GetFilterValuesRequest is registered without a discriminator.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetFilterValuesRequest))]
public interface IGetFilterValuesRequest
{
    /// <summary>
    /// Квалификатор свойства колонки таблицы
    /// </summary>
    IIdentifiableObject PropertyQualifier { get; set; }
}
