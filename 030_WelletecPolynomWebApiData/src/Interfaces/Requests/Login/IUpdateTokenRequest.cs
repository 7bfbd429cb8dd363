using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.Login;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Login;

/// <summary>
/// Запрос на обновление <see cref="StateHolder.SessionInfo"/> через <see cref="RequestHeaders.RefreshToken"/>.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(UpdateTokenRequest))]
public interface IUpdateTokenRequest : IWebApiRequest
{
    /// <summary>
    /// Refresh токен.<br/>
    /// (по умолчанию <see cref="RequestHeaders.RefreshToken"/>).
    /// </summary>
    string RefreshToken { get; set; }
}
