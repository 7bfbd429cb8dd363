/*
 * Holds a login challenge bound to a certificate that has already been loaded and validated. The
 * payload joins a fresh id, the certificate serial number and the current UTC ticks. VerifySign
 * checks a detached signature over the payload's UTF-8 bytes against that same certificate.
 */
using Welletec.Common.Web.DataModels;
using CryptoPro.Security.Cryptography.X509Certificates;
using System;
using System.Collections.Concurrent;
using System.Text;

namespace Welletec.Common.Web.Server.Auth2
{
    class Auth2Session
    {
        public Auth2Session(CpX509Certificate2 certificate, TimeSpan lifetime)
        {
            Id = Guid.NewGuid();
            Certificate = certificate;
            Payload = Id.ToString("N") + certificate.GetSerialNumberString() + DateTime.UtcNow.Ticks;
            ExpirationTime = DateTime.UtcNow + lifetime;
        }

        public Guid Id { get; }
        public CpX509Certificate2 Certificate { get; }
        public string Payload { get; }
        public DateTime ExpirationTime { get; }

        public void VerifySign(byte[] signedPayload)
        {
            // Unlike registration, no owner or chain check happens here; only a signer whose
            // thumbprint matches Certificate passes.
            CryptoPro.ValidateDataSign(Certificate, Encoding.UTF8.GetBytes(Payload), signedPayload);
        }

        public Auth2RequestDto ToDto()
        {
            return new Auth2RequestDto
            {
                SessionId = Id,
                Payload = Payload,
                CertificateThumbprint = Certificate.Thumbprint
            };
        }
    }
}
