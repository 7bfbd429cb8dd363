using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sso;

/// <summary>
/// SSL options for the broker connection. ServerName must match the certificate CN.
/// IgnoreRemoteCertificateChainErrors relaxes validation of the remote chain.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.Sso.SslConfiguration))]
public interface ISslConfiguration : IAccessControlObject
{
	/// <summary>
	/// Certificate path
	/// </summary>
	string CertificatePath { get; set; }

	/// <summary>
	/// Certificate passphrase
	/// </summary>
	string CertificatePassphrase { get; set; }

	/// <summary>
	/// Host name (CN = serverName in the certificate)
	/// </summary>
	string ServerName { get; set; }

	/// <summary>
	/// Ignore certificate chain errors when validating the remote certificate
	/// </summary>
	bool IgnoreRemoteCertificateChainErrors { get; set; }
}
