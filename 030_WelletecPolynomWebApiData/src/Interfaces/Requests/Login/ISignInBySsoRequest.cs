using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Requests.Login;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Login;

/// <summary>
/// Запрос на аутентификацию через SSO.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(SignInBySsoRequest))]
public interface ISignInBySsoRequest : IWebApiRequest
{
    /// <summary>
    /// Название модуля, запросившего аутентификацию.<br/>
    /// Присутствует в значениях заголовка <see cref="HttpApiHeaders.XAllowedSource"/> в качестве одного из значений - ssoBanner, ssoClient.<br/>
    /// (по умолчанию <see cref="DefaultParameters.Name"/>).
    /// </summary>
    string ModuleName { get; set; }

    /// <summary>
    ///  Тип клиента (по умолчанию использется брузер).
    /// </summary>
    ClientTypes? ClientType { get; set; }

}
