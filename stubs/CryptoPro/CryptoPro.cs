// Stand-in for the CryptoPro .NET library (not served by any registry): the members the web server (003) and
// client (001) call, doing the certificate, chain and CMS work through .NET's X509 and System.Security.Cryptography.Pkcs.
// GOST keys are recognised by their OIDs; .NET itself signs and verifies only the algorithms it supports (RSA, ECDSA).
using System.Collections;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using CryptoPro.Security.Cryptography.X509Certificates;

namespace CryptoPro.Security.Cryptography
{
    /// <summary>Public key of a GOST R 34.10 certificate: it names the algorithm; the key material stays in the certificate.</summary>
    public abstract class GostAsymmetricAlgorithm(string signatureAlgorithm) : AsymmetricAlgorithm
    {
        public override string SignatureAlgorithm { get; } = signatureAlgorithm;
        public override string? KeyExchangeAlgorithm => null;
    }

    public sealed class Gost3410CryptoServiceProvider() : GostAsymmetricAlgorithm("GOST R 34.10-2001");

    public sealed class Gost3410_2012_256CryptoServiceProvider() : GostAsymmetricAlgorithm("GOST R 34.10-2012 256");

    public sealed class Gost3410_2012_512CryptoServiceProvider() : GostAsymmetricAlgorithm("GOST R 34.10-2012 512");
}

namespace CryptoPro.Security.Cryptography.X509Certificates
{
    using CryptoPro.Security.Cryptography;

    /// <summary>Public key of a certificate; Key gives the GOST provider for GOST OIDs, else .NET's RSA/ECDSA/DSA key.</summary>
    public sealed class CpPublicKey(PublicKey publicKey)
    {
        public Oid Oid => publicKey.Oid;

        public AsymmetricAlgorithm? Key => publicKey.Oid.Value switch
        {
            "1.2.643.2.2.19" => new Gost3410CryptoServiceProvider(),
            "1.2.643.7.1.1.1.1" => new Gost3410_2012_256CryptoServiceProvider(),
            "1.2.643.7.1.1.1.2" => new Gost3410_2012_512CryptoServiceProvider(),
            _ => (AsymmetricAlgorithm?)publicKey.GetRSAPublicKey() ?? (AsymmetricAlgorithm?)publicKey.GetECDsaPublicKey() ?? publicKey.GetDSAPublicKey(),
        };
    }

    public class CpX509Certificate2 : X509Certificate2
    {
        public CpX509Certificate2(byte[] rawData) : base(rawData) { }

        public CpX509Certificate2(string fileName) : base(fileName) { }

        public CpX509Certificate2(X509Certificate2 certificate) : base(certificate) { }

        public new CpPublicKey PublicKey => new(base.PublicKey);
    }

    public class CpX509Certificate2Collection : IEnumerable<CpX509Certificate2>
    {
        private readonly List<CpX509Certificate2> _Items = [];

        public int Count => _Items.Count;

        public CpX509Certificate2 this[int index] => _Items[index];

        public void Add(CpX509Certificate2 certificate) => _Items.Add(certificate);

        public CpX509Certificate2Collection Find(X509FindType findType, object findValue, bool validOnly)
        {
            var all = new X509Certificate2Collection();
            all.AddRange(_Items.ToArray());
            var result = new CpX509Certificate2Collection();
            foreach (var found in all.Find(findType, findValue, validOnly))
                result.Add(_Items.First(item => item.Thumbprint == found.Thumbprint));
            return result;
        }

        public IEnumerator<CpX509Certificate2> GetEnumerator() => _Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The .NET certificate store of the given name and location.</summary>
    public sealed class CpX509Store(StoreName storeName, StoreLocation storeLocation) : IDisposable
    {
        private readonly X509Store _Store = new(storeName, storeLocation);

        public CpX509Certificate2Collection? Certificates { get; private set; }

        public void Open(OpenFlags flags)
        {
            _Store.Open(flags);
            Certificates = new CpX509Certificate2Collection();
            foreach (var certificate in _Store.Certificates)
                Certificates.Add(new CpX509Certificate2(certificate));
        }

        public void Dispose() => _Store.Dispose();
    }

    public sealed class CpX509ChainPolicy
    {
        public CpX509Certificate2Collection ExtraStore { get; } = new();
        public X509RevocationMode RevocationMode { get; set; } = X509RevocationMode.Online;
        public X509VerificationFlags VerificationFlags { get; set; }
        public TimeSpan UrlRetrievalTimeout { get; set; }
        public bool DisableCertificateDownloads { get; set; }
    }

    /// <summary>Builds the chain with .NET's X509Chain under the given policy.</summary>
    public sealed class CpX509Chain : IDisposable
    {
        private readonly X509Chain _Chain = new();

        public CpX509ChainPolicy? ChainPolicy { get; set; } = new();

        public List<X509ChainElement>? ChainElements { get; private set; }

        public bool Build(CpX509Certificate2 certificate)
        {
            var policy = ChainPolicy ?? new CpX509ChainPolicy();
            _Chain.ChainPolicy.RevocationMode = policy.RevocationMode;
            _Chain.ChainPolicy.VerificationFlags = policy.VerificationFlags;
            _Chain.ChainPolicy.UrlRetrievalTimeout = policy.UrlRetrievalTimeout;
            _Chain.ChainPolicy.DisableCertificateDownloads = policy.DisableCertificateDownloads;
            foreach (var item in policy.ExtraStore)
                _Chain.ChainPolicy.ExtraStore.Add(item);
            var result = _Chain.Build(certificate);
            ChainElements = _Chain.ChainElements.Cast<X509ChainElement>().ToList();
            return result;
        }

        public void Dispose() => _Chain.Dispose();
    }
}

namespace CryptoPro.Security.Cryptography.Pkcs
{
    using CryptoPro.Security.Cryptography.X509Certificates;

    public sealed class CpCmsSigner(CpX509Certificate2 certificate)
    {
        internal CmsSigner Signer { get; } = new(certificate);
    }

    /// <summary>CMS signed data over .NET's SignedCms.</summary>
    public sealed class CpSignedCms(ContentInfo contentInfo, bool detached)
    {
        private readonly SignedCms _Cms = new(contentInfo, detached);

        public SignerInfoCollection SignerInfos => _Cms.SignerInfos;

        public void Decode(byte[] encodedMessage) => _Cms.Decode(encodedMessage);

        public void CheckHash() => _Cms.CheckHash();

        public void CheckSignature(bool verifySignatureOnly) => _Cms.CheckSignature(verifySignatureOnly);

        public void ComputeSignature(CpCmsSigner signer, bool silent) => _Cms.ComputeSignature(signer.Signer, silent);

        public byte[] Encode() => _Cms.Encode();
    }
}
