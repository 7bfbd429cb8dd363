/*
 * Read-only file-system paths for authentication key material and trusted certificates.
 */
namespace Welletec.Common.Web.Server.Configuration
{
    public interface IAuthenticationConfig
    {
        public string PrivateKeyPath { get;}

        public string PublicKeyPath { get; }

        public string TrustedCertificatesPath { get; }
    }
}
