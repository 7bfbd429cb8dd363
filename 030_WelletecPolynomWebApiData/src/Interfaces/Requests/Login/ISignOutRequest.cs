using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Requests.Login;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Login;

/// <summary>
/// Запрос на выход.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(SignOutRequest))]
public interface ISignOutRequest : IWebApiRequest
{
    /// <summary>
    /// Тип клиента.
    /// </summary>
    ClientTypes ClientTypes { get; set; }
}
