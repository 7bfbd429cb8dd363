using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.MeasureEntity;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureEntity;

/// <summary>
/// Запрос на получение единицы измерения по идентификатору строки.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetByUidMeasureEntityRequest))]
public interface IGetByUidMeasureEntityRequest : IGetByUidRequest, IWebApiRequest
{
    /// <summary>
    /// Имя хранилища, для которого нужно выполнить запрос.
    /// </summary>
    string StorageName { get; set; }
}
