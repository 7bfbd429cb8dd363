/*
 * Assigns a measure unit to a table column. Both are given as non-nullable identifiable objects.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;

/// <summary>
/// It inherits no request interface and carries no structure object, so the column is named only by
/// its definition. UpdateMeasureUnitOfColumnRequest is registered without a discriminator.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(UpdateMeasureUnitOfColumnRequest))]
public interface IUpdateMeasureUnitOfColumnRequest
{
    /// <summary>
    /// Идентификатор колонки
    /// </summary>
    IIdentifiableObject TableColumnDefinition { get; set; }
    /// <summary>
    /// Идентификатор единицы измерения
    /// </summary>
    IIdentifiableObject MeasureUnit { get; set; }
}
