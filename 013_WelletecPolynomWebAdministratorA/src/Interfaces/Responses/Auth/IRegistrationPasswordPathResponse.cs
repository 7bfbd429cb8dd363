using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Responses.Auth;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Responses.Auth;

/// <summary>
/// Ответ на запрос получения каталога таблиц хранилища
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(RegistrationPasswordPathResponse))]
public interface IRegistrationPasswordPathResponse
{
    /// <summary>
    /// Каталог с таблицами базы данных
    /// </summary>
    string RegistrationPasswordPath { get; set; }
}
