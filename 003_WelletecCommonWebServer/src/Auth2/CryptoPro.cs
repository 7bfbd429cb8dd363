/*
 * Wraps the CryptoPro GOST certificate classes in checks that throw CryptoProException on failure
 * and simply return on success. LoadCertificate parses bytes and runs ValidateCertificate, which
 * checks key type, archive flag and validity dates. ValidateDataSign checks a detached CMS
 * signature against an expected certificate. ValidateCertificateOwner matches subject name fields
 * against a user name, and ValidateCertificatesChain builds a chain that uses certificates from a
 * directory as its extra store. The only shared state is the static list of allowed chain
 * statuses.
 */
using CryptoPro.Security.Cryptography;
using CryptoPro.Security.Cryptography.Pkcs;
using CryptoPro.Security.Cryptography.X509Certificates;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Welletec.Common.Web.Server.Auth2;

static class CryptoPro
{
    public static CpX509Certificate2 LoadCertificate(byte[] data)
    {
        CpX509Certificate2 certificate;
        try
        {
            // Any parse failure is wrapped, with the original exception kept as the inner
            // exception.
            certificate = new CpX509Certificate2(data);
        }
        catch (Exception ex)
        {
            throw new CryptoProException(Resources.FailedToLoadCertificate, ex);
        }
        ValidateCertificate(certificate);
        return certificate;
    }

    public static void ValidateCertificate(CpX509Certificate2 certificate)
    {
        // Reading PublicKey.Key can itself throw for unsupported keys. That case and the null-key
        // case both surface as CertificateIsNotSupported, because the CryptoProException thrown
        // inside the try is also caught and wrapped.
        try
        {
            if (certificate.PublicKey?.Key == null)
            {
                throw new CryptoProException(Resources.CertificateDoesNotContainPublicKey);
            }
        }
        catch (Exception ex)
        {
            throw new CryptoProException(Resources.CertificateIsNotSupported, ex);
        }

        var publicKey = certificate.PublicKey.Key;
        // Only the three GOST provider key types are accepted; the error message names the key's
        // signature algorithm.
        if (publicKey is not global::CryptoPro.Security.Cryptography.Gost3410_2012_256CryptoServiceProvider
            and not global::CryptoPro.Security.Cryptography.Gost3410_2012_512CryptoServiceProvider
            and not global::CryptoPro.Security.Cryptography.Gost3410CryptoServiceProvider)
        {
            throw new CryptoProException(string.Format(Resources.Cryptoprovider_NotSupported, publicKey.SignatureAlgorithm));
        }

        if (certificate.Archived)
        {
            throw new CryptoProException(Resources.CertificateIsArchived);
        }

        // Both validity bounds are converted to UTC, so the result does not depend on the server's
        // local time zone.
        if (DateTime.UtcNow > certificate.NotAfter.ToUniversalTime())
        {
            throw new CryptoProException(Resources.CertificateIsExpired);
        }

        if (DateTime.UtcNow < certificate.NotBefore.ToUniversalTime())
        {
            throw new CryptoProException(Resources.CertificateIsNotActiveYed);
        }
    }

    public static void ValidateDataSign(CpX509Certificate2 certificate, byte[] data, byte[] signedData)
    {
        try
        {
            var contentInfo = new ContentInfo(data);
            // The second argument true makes the CMS detached. signedData then carries only the
            // signature, and the signed content is taken from data.
            var cms = new CpSignedCms(contentInfo, true);
            cms.Decode(signedData);

            if (cms.SignerInfos == null)
            {
                throw new CryptoProException(Resources.FailedToGetCertificateFromSignedPayload);
            }

            if (cms.SignerInfos.Count == 0)
            {
                throw new CryptoProException(Resources.FailedToGetCertificateFromSignedPayload);
            }

            // Only the first signer is considered. Its embedded certificate must match the
            // expected one by thumbprint before the hash and signature are checked.
            var cert = cms.SignerInfos[0].Certificate;
            if (cert == null)
            {
                throw new CryptoProException(Resources.FailedToGetCertificateFromSignedPayload);
            }

            if (cert.Thumbprint != certificate.Thumbprint)
            {
                throw new CryptoProException(Resources.CertificateIsNotAsExpected);
            }

            cms.CheckHash();
            // With true, only the signature is verified; certificate validity and chain are
            // checked separately by the callers.
            cms.CheckSignature(true);
        }
        catch (CryptoProException)
        {
            // Own exceptions pass through unchanged, while decode errors and failed hash or
            // signature checks become FailedToCheckSign.
            throw;
        }
        catch (Exception ex)
        {
            throw new CryptoProException(Resources.FailedToCheckSign, ex);
        }
    }

    public static void ValidateCertificateOwner(CpX509Certificate2 certificate, string ownerName)
    {
        // Only the expected name is trimmed; a null ownerName throws NullReferenceException here
        // rather than CryptoProException.
        ownerName = ownerName.Trim();

        var subject = certificate.Subject;

        if (string.IsNullOrEmpty(subject))
        {
            throw new CryptoProException(Resources.FailedToVerifyCertificateOwner);
        }

        // Splits the subject on commas and then on '=', keeps pieces that have both a key and a
        // value, trims the key, and keeps the first value for each key. For example, "SN=A, G=B C"
        // maps SN to "A" and G to "B C".
        var groupedParts = subject.Split(',', StringSplitOptions.RemoveEmptyEntries)
            .Select(item => item.Split('=', StringSplitOptions.RemoveEmptyEntries))
            .Where(item => item.Length >= 2)
            .GroupBy(partParts => partParts[0].Trim())
            .ToDictionary(group => group.Key, group => group.First()[1]);


        // With SN=A and G=B C, both "A B C" and "B C A" are accepted. The comparison uses the
        // invariant culture and ignores case.
        if (groupedParts.ContainsKey("SN") && groupedParts.ContainsKey("G"))
        {
            var builder = new StringBuilder();
            builder.Append(groupedParts["SN"]);
            builder.Append(" ");
            builder.Append(groupedParts["G"]);

            var name = builder.ToString();
            if (string.Equals(name, ownerName, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            builder = new StringBuilder();
            builder.Append(groupedParts["G"]);
            builder.Append(" ");
            builder.Append(groupedParts["SN"]);

            name = builder.ToString();
            if (string.Equals(name, ownerName, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }
        }
        // CN is tried as is and then with its first word moved to the end. For "A B C", the parts
        // [A,B,C] become [B,C,C] after the copy and [B,C,A] after setting the last element, so "B
        // C A" also matches.
        if (groupedParts.ContainsKey("CN"))
        {
            var cn = groupedParts["CN"];
            if (string.Equals(cn, ownerName, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }
            var cnParts = cn.Split(" ", StringSplitOptions.RemoveEmptyEntries);
            var first = cnParts[0];
            Array.Copy(cnParts, 1, cnParts, 0, cnParts.Length - 1);
            cnParts[cnParts.Length - 1] = first;
            cn = string.Join(' ', cnParts).TrimEnd();
            if (string.Equals(cn, ownerName, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }
        }
        // Reached when no name form matched or when the subject has neither an SN/G pair nor a CN.
        throw new CryptoProException(Resources.FailedToVerifyCertificateOwner);
    }

    public static void ValidateCertificatesChain(CpX509Certificate2 certificate, string trustedCertificatesPath)
    {
        // The certificate must chain to one of the .cer or .cert files in this directory. Every
        // failure path throws FailedToVerifyCertificatesChain.
        if (!Directory.Exists(trustedCertificatesPath))
        {
            throw new CryptoProException(Resources.FailedToVerifyCertificatesChain);
        }

        // Path.GetExtension keeps the dot and is compared exactly, so ".CER" files are not picked
        // up.
        var extensions = new[] { ".cer", ".cert" };
        List<string> trustedCertificates;
        try
        {
            trustedCertificates = Directory.GetFiles(trustedCertificatesPath)
                .Where(item => extensions.Contains(Path.GetExtension(item)))
                .ToList();
        }
        catch (Exception ex)
        {
            throw new CryptoProException(Resources.FailedToVerifyCertificatesChain, ex);
        }

        using var chain = new CpX509Chain();
        if (chain.ChainPolicy == null)
        {
            chain.ChainPolicy = new CpX509ChainPolicy();
        }
        if (chain.ChainPolicy.ExtraStore == null)
        {
            throw new CryptoProException(Resources.FailedToVerifyCertificatesChain);
        }
        chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
        // Revocation checks and downloads are off, and an unknown root is allowed. Trust is
        // instead required by the ExtraStore match further down.
        chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
        chain.ChainPolicy.UrlRetrievalTimeout = TimeSpan.FromSeconds(1);
        chain.ChainPolicy.DisableCertificateDownloads = true;
        foreach (var item in trustedCertificates)
        {
            try
            {
                // Files that fail to load or to pass ValidateCertificate are skipped silently and
                // never enter the extra store.
                var element = new CpX509Certificate2(item);
                ValidateCertificate(element);
                chain.ChainPolicy.ExtraStore.Add(element);
            }
            catch (Exception)
            { }
        }
        // The outcome is judged from ChainElements and their statuses below.
        chain.Build(certificate);
        if (chain.ChainElements == null)
        {
            DisposeCertificates(chain.ChainPolicy.ExtraStore);
            throw new CryptoProException(Resources.FailedToVerifyCertificatesChain);
        }
        var elements = chain.ChainElements.ToList();
        // A single element means the certificate did not link to any issuer.
        if (elements.Count <= 1)
        {
            DisposeCertificates(chain.ChainPolicy.ExtraStore);
            throw new CryptoProException(Resources.FailedToVerifyCertificatesChain);
        }
        // Looks for any directory certificate whose thumbprint appears anywhere in the built
        // chain; without one the chain is rejected.
        var topElement = chain.ChainPolicy.ExtraStore.ToList().Find(item => elements.Exists(element => element.Certificate?.Thumbprint == item.Thumbprint));
        if (topElement == null)
        {
            DisposeCertificates(chain.ChainPolicy.ExtraStore);
            throw new CryptoProException(Resources.FailedToVerifyCertificatesChain);
        }
        // Only the statuses of the certificate under test, elements[0], are checked. Any flag
        // other than NoError or UntrustedRoot, such as NotTimeValid, sets statuses to true and
        // fails the check.
        var statuses = Array.Exists(elements[0].ChainElementStatus, item => !_AllowableChainStatuses.Contains(item.Status));
        if (statuses)
        {
            DisposeCertificates(chain.ChainPolicy.ExtraStore);
            throw new CryptoProException(Resources.FailedToVerifyCertificatesChain);
        }

        void DisposeCertificates(CpX509Certificate2Collection certificates)
        {
            foreach(var item in certificates)
            {
                item.Dispose();
            }
        }
    }

    /// <summary>
    /// UntrustedRoot is tolerated because trusted roots come from the directory rather than from
    /// the system store.
    /// </summary>
    private static readonly X509ChainStatusFlags[] _AllowableChainStatuses = new[]
    {
        X509ChainStatusFlags.NoError,
        X509ChainStatusFlags.UntrustedRoot
    };
}
