using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sso;

namespace Welletec.Polynom.Web.Api.Data.Models.Sso;

/// <inheritdoc cref="IWebServiceConfiguration"/>
public class WebServiceConfiguration : IWebServiceConfiguration
{
    /// <inheritdoc cref="IWebServiceConfiguration.IntegratedSecurity"/>
    public bool IntegratedSecurity { get; set; }

    /// <inheritdoc cref="IWebServiceConfiguration.UserName"/>
    public string UserName { get; set; }

    /// <inheritdoc cref="IWebServiceConfiguration.Password"/>
    public string Password { get; set; }
}
