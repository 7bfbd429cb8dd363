using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.MeasureUnit;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureUnit;

/// <summary>
/// Запрос на обновление единицы измерения.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(UpdateMeasureUnitRequest))]
public interface IUpdateMeasureUnitRequest : IUpdateRequest, IWebApiRequest
{
    /// <summary>
    /// Код единицы измерения.
    /// </summary>
    Optional<string> Code { get; set; }

    /// <summary>
    /// Наименование единицы измерения.
    /// </summary>
    Optional<string> Name { get; set; }

    /// <summary>
    /// Обозначение единицы измерения.
    /// </summary>
    Optional<string> Designation { get; set; }

    /// <summary>
    /// Коэффициент пересчета в базовую единицу измерения.
    /// </summary>
    Optional<double> FromBasicFactor { get; set; }
    
    /// <summary>
    /// Смещение пересчета в базовую единицу измерения.
    /// </summary>
    double? FromBasicOffset { get; set; }

    /// <summary>
    /// Код единицы измерения в соответствии с ОКЕИ.
    /// </summary>
    Optional<string> CodeOkei { get; set; }

    /// <summary>
    /// Международное обозначение единицы измерения согласно ОКЕИ.
    /// </summary>
    Optional<string> InternationalDesignationOkei { get; set; }

    /// <summary>
    /// Международное буквенное обозначение единицы измерения.
    /// </summary>
    Optional<string> InternationalLiteralDesignation { get; set; }

    /// <summary>
    /// Обозначение единицы измерения на русском языке.
    /// </summary>
    Optional<string> LiteralDesignation { get; set; }
}
