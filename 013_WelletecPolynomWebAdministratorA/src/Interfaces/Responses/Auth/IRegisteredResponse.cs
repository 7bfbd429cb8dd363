using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Responses.Auth;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Responses.Auth;

/// <summary>
/// Ответ на запрос о регистрации в хранилище
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(RegisteredResponse))]
public interface IRegisteredResponse
{
    /// <summary>
    /// Зарегистрирован ли пользователь в хранилище
    /// </summary>
    bool Registered { get; set; }
}
