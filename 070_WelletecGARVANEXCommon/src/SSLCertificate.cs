/*
 * Abstract base for a certificate description bound at construction to a fixed CERTIFICATE_SOURCE,
 * with each subclass supplying GetExists. Found, Updated and Context are plain settable state, and
 * SetUpdated with no argument marks the instance as changed.
 */
using System.Security.Cryptography.X509Certificates;

namespace Welletec.GARVANEX.Common
{
public abstract class SSLCertificate
    {
        public readonly CERTIFICATE_SOURCE Source;
        public abstract void GetExists();
        public bool Found { get; set; } = false;
        public string Organization { get; set; } = string.Empty;
        public string SiteAddress { get; set; } = string.Empty;
        public string CommonName { get; set; } = string.Empty;
        public string Subject { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public X509Certificate2 Context { get; set; }
        public bool Updated { get; set; } = false;
        public SSLCertificate(CERTIFICATE_SOURCE source)
        {
            Source = source;
        }
        public void SetUpdated(bool updated = true) { Updated = updated; }
        /// <summary>
        /// Copies only the five descriptive strings; Source, Found, Updated and Context keep this
        /// instance's values.
        /// </summary>
        public virtual void Copy(SSLCertificate source)
        {
            Subject = source.Subject;
            CommonName = source.CommonName;
            Organization = source.Organization;
            SiteAddress = source.SiteAddress;
            Password = source.Password;
        }


    }
}
