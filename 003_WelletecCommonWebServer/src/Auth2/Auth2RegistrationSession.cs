/*
 * Holds a short-lived registration challenge for one named user. The constructor builds a text
 * payload from a fresh id, the name and the current UTC tick count. VerifySign later checks that a
 * client certificate belongs to that user, signed exactly that payload and chains to a trusted
 * directory. ToDto hands the id, payload and expiry to the client.
 */
using Welletec.Common.Web.DataModels;
using CryptoPro.Security.Cryptography.X509Certificates;
using System;
using System.Collections.Concurrent;
using System.Text;

namespace Welletec.Common.Web.Server.Auth2
{
    class Auth2RegistrationSession
    {
        public Auth2RegistrationSession(string userFullName, TimeSpan lifetime)
        {
            Id = Guid.NewGuid();
            UserFullName = userFullName;
            // VerifySign signs over the UTF-8 bytes of this exact string, so the client must sign
            // the payload text unchanged.
            Payload = Id.ToString("N") + userFullName + DateTime.UtcNow.Ticks;
            ExpirationTime = DateTime.UtcNow + lifetime;
        }

        public Guid Id { get; }
        public string UserFullName { get; }
        public string Payload { get; }
        public DateTime ExpirationTime { get; }

        public void VerifySign(byte[] certificateContent, byte[] signedPayload, string trustedCertificatesPath)
        {
            // Each check throws CryptoProException on failure. The using block disposes the loaded
            // certificate even when one of them throws.
            using (var certificate = CryptoPro.LoadCertificate(certificateContent))
            {
                CryptoPro.ValidateCertificateOwner(certificate, UserFullName);
                CryptoPro.ValidateDataSign(certificate, Encoding.UTF8.GetBytes(Payload), signedPayload);
                CryptoPro.ValidateCertificatesChain(certificate, trustedCertificatesPath);
            }
        }

        public Auth2RegistrationRequestDto ToDto()
        {
            return new Auth2RegistrationRequestDto
            {
                SessionId = Id,
                Payload = Payload,
                ExpiredAt = ExpirationTime
            };
        }
    }
}
