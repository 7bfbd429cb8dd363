using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Requests.Login;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Login;

/// <summary>
/// Запрос на авторизацию с помощью данных из текущей ОС.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(SignInBySystemRequest))]
public interface ISignInBySystemRequest : ISignInBySsoRequest
{
    /// <summary>
    /// Идентификатор хранилища, которой должен запросить этот запрос.
    /// </summary>
    string StorageId { get; set; }
}
