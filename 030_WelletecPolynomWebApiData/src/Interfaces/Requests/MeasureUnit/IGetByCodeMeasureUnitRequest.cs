using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.MeasureUnit;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureUnit;

/// <summary>
/// Запрос на получение единицы измерения по коду.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetByCodeMeasureUnitRequest))]
public interface IGetByCodeMeasureUnitRequest : IGetByCodeRequest, IWebApiRequest
{
    /// <summary>
    /// Имя хранилища, для которого нужно выполнить запрос.
    /// </summary>
    string StorageName { get; set; }
}
