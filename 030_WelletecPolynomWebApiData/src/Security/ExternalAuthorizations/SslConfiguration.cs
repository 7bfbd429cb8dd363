/*
 * SSL details: certificate file path and passphrase, expected server name, and whether remote
 * certificate chain errors are ignored.
 */
namespace Welletec.Polynom.Web.Api.Data.Security.ExternalAuthorizations;

using Base;

public class SslConfiguration : IdentifiableObject
{
  public string CertificatePath { get; set; }
  public string CertificatePassphrase { get; set; }
  public string ServerName { get; set; }
  public bool IgnoreRemoteCertificateChainErrors { get; set; }
}
