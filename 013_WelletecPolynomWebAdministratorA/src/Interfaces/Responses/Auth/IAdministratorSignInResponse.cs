using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Responses.Auth;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Responses.Auth;

/// <summary>
/// Ответ на запрос подключения к PDM.Администратор
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(AdministratorSignInResponse))]
public interface IAdministratorSignInResponse
{
    /// <summary>
    /// Id сессии
    /// </summary>
    string Uid { get; set; }

    /// <summary>
    /// Строка авторизации
    /// </summary>
    string Token { get; set; }

    /// <summary>
    /// Строка авторизации
    /// </summary>
    string RefreshToken { get; set; }
}
