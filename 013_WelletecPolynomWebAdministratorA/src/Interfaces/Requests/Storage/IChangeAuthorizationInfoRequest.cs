using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;
using Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;

/// <summary>
/// Запрос на смену учетных данных пользователя
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ChangeAuthorizationInfoRequest))]
public interface IChangeAuthorizationInfoRequest : IAuthorizationInfoRequest
{
    /// <summary>
    /// Id хранилища базы данных
    /// </summary>
    string StorageId { get; set; }
}
