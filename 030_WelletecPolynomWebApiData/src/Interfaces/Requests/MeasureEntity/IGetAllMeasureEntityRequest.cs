using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.MeasureEntity;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureEntity;

/// <summary>
/// Запрос на получение всех единиц измерения.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetAllMeasureEntityRequest))]
public interface IGetAllMeasureEntityRequest : IWebApiRequest
{
    /// <summary>
    /// Имя хранилища, для которого нужно выполнить запрос.
    /// </summary>
    string StorageName { get; set; }
}
