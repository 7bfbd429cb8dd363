namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

/// <summary>
/// Marks a Web API request model; RequestValidationAttribute validates only these arguments.
/// </summary>
public interface IWebApiRequest
{
}
