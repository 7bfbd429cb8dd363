using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Responses.Auth;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Responses.Auth;

/// <summary>
/// Ответ, полученный как результат запроса на регистрацию в хранилище
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(StorageSignInResponse))]
public interface IStorageSignInResponse
{
    /// <summary>
    /// Id сессии
    /// </summary>
    string SessionId { get; set; }
}
