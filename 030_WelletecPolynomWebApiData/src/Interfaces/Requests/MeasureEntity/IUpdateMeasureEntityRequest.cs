using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.MeasureEntity;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureEntity;

/// <summary>
/// Запрос на обновление единицы измерения.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(UpdateMeasureEntityRequest))]
public interface IUpdateMeasureEntityRequest : IUpdateRequest, IWebApiRequest
{
    /// <summary>
    /// Наименование единицы измерения.
    /// </summary>
    Optional<string?> Name { get; set; }

    /// <summary>
    /// Код единицы измерения.
    /// </summary>
    Optional<string?> Code { get; set; }

    /// <summary>
    /// (null если размерность единицы измерения не задана).
    /// </summary>
    Optional<IIdentifiableObject?> BasicUnit { get; set; }
}
