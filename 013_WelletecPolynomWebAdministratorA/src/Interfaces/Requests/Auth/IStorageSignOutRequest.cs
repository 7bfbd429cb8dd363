using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Auth;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;

/// <summary>
/// Запрос на выход из хранилища
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(StorageSignOutRequest))]
public interface IStorageSignOutRequest
{
    /// <summary>
    /// Id сессии
    /// </summary>
    string SessionId { get; set; }
}
