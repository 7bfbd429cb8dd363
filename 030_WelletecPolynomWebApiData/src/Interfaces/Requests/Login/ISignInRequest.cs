using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Requests.Login;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Login;

/// <summary>
/// Запрос на авторизацию.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(SignInRequest))]
public interface ISignInRequest : ISignInBySystemRequest
{
    /// <summary>
    /// Имя пользователя для авторизации в хранилище.
    /// </summary>
    string Login { get; set; }

    /// <summary>
    /// Пароль пользователя для авторизации в хранилище.
    /// </summary>
    string Password { get; set; }
}
