using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Auth;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;

/// <summary>
/// Запрос на регистрацию в хранилище
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(StorageSignInRequest))]
public interface IStorageSignInRequest
{
    /// <summary>
    /// Id хранилища базы данных
    /// </summary>
    string StorageId { get; set; }
    
    /// <summary>
    /// Пользователь
    /// </summary>
    string UserName { get; set; }
    
    /// <summary>
    /// Пароль пользователя
    /// </summary>
    string Password { get; set; }
}
