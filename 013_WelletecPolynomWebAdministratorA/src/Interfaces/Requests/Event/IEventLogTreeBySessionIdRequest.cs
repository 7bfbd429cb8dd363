using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Event;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;

/// <summary>
/// Запрос на получение дерева событий по id сессии
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(EventLogTreeBySessionIdRequest))]
public interface IEventLogTreeBySessionIdRequest : IEventLogTreeRequest, IWebApiRequest
{
    /// <summary>
    /// Id сессии
    /// </summary>
    string SessionId { get; set; }

    bool Refresh { get; set; }
}
