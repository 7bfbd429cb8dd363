using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

/// <summary>
/// Base of the Web API request models.
/// </summary>
public class WebApiRequest : IWebApiRequest
{
}
