using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sso;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Sso;

/// <inheritdoc cref="ISslConfiguration"/>
public class SslConfiguration : AccessControlObject, ISslConfiguration
{
    /// <inheritdoc cref="ISslConfiguration.CertificatePath"/>
    public string CertificatePath { get; set; } = string.Empty;

    /// <inheritdoc cref="ISslConfiguration.CertificatePassphrase"/>
    public string CertificatePassphrase { get; set; } = string.Empty;

    /// <inheritdoc cref="ISslConfiguration.IgnoreRemoteCertificateChainErrors"/>
    public bool IgnoreRemoteCertificateChainErrors { get; set; }

    /// <inheritdoc cref="ISslConfiguration.ServerName"/>
    public string ServerName { get; set; } = string.Empty;
}
