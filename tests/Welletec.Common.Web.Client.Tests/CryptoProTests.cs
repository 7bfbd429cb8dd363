using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace Welletec.Common.Web.Client.Tests;

public class CryptoProTests
{
    [Fact]
    public void ACertificateOfTheUserStoreSignsDataDetachedAndOnlyGostOnesAreListed()
    {
        using var rsa = RSA.Create(2048);
        var request = new CertificateRequest("CN=Welletec test signer", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var created = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
        using var certificate = X509CertificateLoader.LoadPkcs12(created.Export(X509ContentType.Pfx), null, X509KeyStorageFlags.Exportable);
        using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        store.Add(certificate);
        try
        {
            var found = CryptoPro.GetCertificate(certificate.Thumbprint);
            Assert.NotNull(found);
            Assert.Equal("CN=Welletec test signer", found.Name);
            Assert.True(found.IsValid);

            var data = "payload"u8.ToArray();
            var signed = new SignedCms(new ContentInfo(data), detached: true);
            signed.Decode(found.SignData(data));
            signed.CheckSignature(verifySignatureOnly: true);
            Assert.Equal(certificate.Thumbprint, signed.SignerInfos[0].Certificate!.Thumbprint);

            // Only GOST certificates are offered for the second factor.
            Assert.DoesNotContain(CryptoPro.GetCertificates(), item => item.Thumbprint == certificate.Thumbprint);
            Assert.Null(CryptoPro.GetCertificate("00"));
        }
        finally
        {
            store.Remove(certificate);
        }
    }
}
