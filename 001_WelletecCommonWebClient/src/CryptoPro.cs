using CryptoPro.Security.Cryptography;
using CryptoPro.Security.Cryptography.Pkcs;
using CryptoPro.Security.Cryptography.X509Certificates;
using System.Collections;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace Welletec.Common.Web.Client;

/// <summary>
/// РћР±РµСЂС‚РєР° РЅР°Рґ РєСЂРёРїС‚РѕРїСЂРѕ
/// </summary>
public static class CryptoPro
{
    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ СЃРїРёСЃРѕРє РІР°Р»РёРґРЅС‹С… СЃРµСЂС‚РёС„РёРєР°С‚РѕРІ
    /// </summary>
    public static List<CryptoProCertificate> GetCertificates()
    {
        // Filters to certificates inside their validity window at the moment of the call; the list
        // is materialised so the store is closed before returning.
        return GetAllCertificates().Where(item => item.IsValid).ToList();
    }

    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ СЃРµСЂС‚РёС„РёРєР°С‚ РїРѕ РѕС‚РїРµС‡Р°С‚РєСѓ
    /// </summary>
    /// <param name="thumbprint">РћС‚РїРµС‡Р°С‚РѕРє</param>
    public static CryptoProCertificate? GetCertificate(string thumbprint)
    {
        using var store = new CpX509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadOnly);

        if (store.Certificates is null)
        {
            return null;
        }

        // Find's last argument is false, so certificates are matched by thumbprint whether or not
        // their chain validates. The first match wins if there are several.
        var certificates = store.Certificates.Find(
            X509FindType.FindByThumbprint,
            thumbprint,
            false);

        if (certificates is null || certificates.Count == 0)
        {
            return null;
        }

        return new CryptoProCertificate(certificates[0]);
    }

    /// <summary>
    /// The iterator keeps the store open until enumeration ends or is disposed; GetCertificates
    /// consumes it fully with ToList.
    /// </summary>
    private static IEnumerable<CryptoProCertificate> GetAllCertificates()
    {
        using var store = new CpX509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadOnly);

        if (store.Certificates is null)
        {
            yield break;
        }

        foreach (var certificate in store.Certificates)
        {
            // Only keys whose algorithm friendly name contains "ГОСТ" are kept. The match is
            // culture-sensitive and case-sensitive, so other naming of the same algorithms is
            // skipped.
            if (certificate.PublicKey?.Oid?.FriendlyName is not null &&
                certificate.PublicKey.Oid.FriendlyName.Contains("ГОСТ"))
            {
                yield return new CryptoProCertificate(certificate);
            }
        }
    }
}

/// <summary>
/// РљСЂРёРїС‚РѕРїСЂРѕ СЃРµСЂС‚РёС„РёРєР°С‚
/// </summary>
/// <remarks>РљРѕРЅСЃС‚СЂСѓРєС‚РѕСЂ</remarks>
/// <param name="certificate">РЎРµСЂС‚РёС„РёРєР°С‚ РєСЂРёРїС‚Рѕ РїСЂРѕ</param>
public class CryptoProCertificate(CpX509Certificate2 certificate)
{
    private readonly CpX509Certificate2 _Certificate = certificate;

    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ РёРјСЏ
    /// </summary>
    public string Name => _Certificate.SubjectName?.Name ?? string.Empty;

    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ РѕС‚РїРµС‡Р°С‚РѕРє
    /// </summary>
    public string Thumbprint => _Certificate.Thumbprint;

    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ РґР°С‚Сѓ РЅР°С‡Р°Р»Р° РёСЃС‚РµС‡РµРЅРёСЏ СЃСЂРѕРєР° РґРµР№СЃС‚РІРёСЏ
    /// </summary>
    public DateTime ValidFrom => _Certificate.NotBefore.ToUniversalTime();

    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ РґР°С‚Сѓ РѕРєРѕРЅС‡Р°РЅРёСЏ СЃСЂРѕРєР° РґРµР№СЃС‚РІРёСЏ
    /// </summary>
    public DateTime ValidTo => _Certificate.NotAfter.ToUniversalTime();

    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ Р·РЅР°С‡РµРЅРёРµ, СѓРєР°Р·С‹РІР°СЋС‰РµРµ, С‡С‚Рѕ СЃРµСЂС‚РёС„РёРєР°С‚ РїСЂРѕС€РµР» РІСЃРµ РїСЂРѕРІРµСЂРєРё РїСЂРё Р·Р°РіСЂСѓР·РєРµ
    /// </summary>
    public bool IsValid => ValidFrom < DateTime.UtcNow && ValidTo > DateTime.UtcNow;

    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ РґРѕРїРѕР»РЅРёС‚РµР»СЊРЅРѕРµ СЃРІРѕР№СЃС‚РІРѕ РїРѕ РµРіРѕ SOID
    /// </summary>
    public string? GetPropertyValue(string name)
    {
        if (_Certificate.Extensions is null)
        {
            return null;
        }

        foreach (var extension in _Certificate.Extensions)
        {
            // The name is compared with the extension's OID value string, and the first match is
            // returned as base64 of its raw DER bytes.
            if (extension.Oid?.Value == name)
            {
                return Convert.ToBase64String(extension.RawData);
            }
        }

        return null;
    }

    /// <summary>
    /// РџРѕРґРїРёСЃС‹РІР°РµС‚ РґР°РЅРЅС‹Рµ СЌР»РµРєС‚СЂРѕРЅРЅРѕР№ РїРѕРґРїРёСЃСЊСЋ
    /// </summary>
    /// <param name="data">Р”Р°РЅРЅС‹Рµ</param>
    public byte[] SignData(byte[] data)
    {
        try
        {
            // The second argument is true, so the signature is detached: the output holds no data,
            // and the verifier must supply the original bytes.
            var signedCms = new CpSignedCms(new ContentInfo(data), true);
            var signer = new CpCmsSigner(_Certificate);

            // silent is false, so the CSP may show a PIN or container prompt to the user.
            signedCms.ComputeSignature(signer, false);

            return signedCms.Encode();
        }
        catch (Exception e)
        {
            // Every signing failure, including store and key access, is wrapped in
            // CryptoProException with the cause kept as the inner exception.
            throw new CryptoProException(Resources.FailedToSignData, e);
        }
    }

    /// <summary>
    /// РџРµСЂРµРІРѕРґРёС‚ РєСЂРёРїС‚Рѕ РїСЂРѕ СЃРµСЂС‚РёС„РёРєР°С‚ РІ РјР°СЃСЃРёРІ Р±Р°Р№С‚РѕРІ
    /// </summary>
    public byte[] ToByteArray()
    {
        return _Certificate.GetRawCertData();
    }
}
