using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Base;

namespace Welletec.Polynom.Web.Api.Data.Responses.Base;

/// <summary>
/// Base of the Web API response models.
/// </summary>
public class WebApiResponse : IWebApiResponse
{
}
