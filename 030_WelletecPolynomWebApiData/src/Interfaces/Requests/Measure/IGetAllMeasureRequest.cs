using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Measure;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Measure;

/// <summary>
/// Запрос на получение всех единиц измерений.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetAllMeasureRequest))]
public interface IGetAllMeasureRequest : IWebApiRequest
{
    /// <summary>
    /// Имя хранилища, для которого нужно выполнить запрос.
    /// </summary>
    string StorageName { get; set; }
}
