using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.ExternalAuthorization;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.ExternalAuthorization;

/// <summary>
/// Запрос на выгрузку настроек внешней авторизации в Pdm
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ExternalAuthorizationExportFileRequest))]
public interface IExternalAuthorizationExportFileRequest
{
    /// <summary>
    /// Id сессии
    /// </summary>
    string SessionId { get; set; }
    
    /// <summary>
    /// Name of the file that the external authorization settings export is written to, sent
    /// together with the session id. The code sets no format rule.
    /// </summary>
    string Name { get; set; }
}
