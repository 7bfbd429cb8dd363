using System.Security.Cryptography;
using Welletec.Polynom.Web.Conf;
using Welletec.Polynom.Web.Env;
using Microsoft.IdentityModel.Tokens;

namespace Welletec.Polynom.Web.Jwt.Model.Managers;

/// <summary>
/// The RSA key pair that signs and checks the access tokens. Read from the PEM files the settings
/// name; when the private key file is absent, a new pair is made and written there.
/// </summary>
public static class RsaKeyManager
{
    public const string PrivateKeyFileName = "jwt-private.pem";
    public const string PublicKeyFileName = "jwt-public.pem";

    private static readonly object Locker = new();

    public static string GetPrivateKeyPath(AuthenticationConf conf) =>
        string.IsNullOrEmpty(conf.PrivateKeyPath)
            ? Path.Combine(WebServerEnvironment.AuthDataPath, PrivateKeyFileName)
            : conf.PrivateKeyPath;

    public static string GetPublicKeyPath(AuthenticationConf conf) =>
        string.IsNullOrEmpty(conf.PublicKeyPath)
            ? Path.Combine(Path.GetDirectoryName(GetPrivateKeyPath(conf)) ?? string.Empty, PublicKeyFileName)
            : conf.PublicKeyPath;

    /// <summary>Key that signs tokens.</summary>
    public static RsaSecurityKey GetSigningKey(AuthenticationConf conf)
    {
        var rsa = RSA.Create();
        rsa.ImportFromPem(File.ReadAllText(EnsureKeys(conf)));
        return new RsaSecurityKey(rsa);
    }

    /// <summary>Key that checks token signatures.</summary>
    public static RsaSecurityKey GetValidationKey(AuthenticationConf conf)
    {
        EnsureKeys(conf);
        var rsa = RSA.Create();
        rsa.ImportFromPem(File.ReadAllText(GetPublicKeyPath(conf)));
        return new RsaSecurityKey(rsa);
    }

    private static string EnsureKeys(AuthenticationConf conf)
    {
        var privatePath = GetPrivateKeyPath(conf);
        lock (Locker)
        {
            if (!File.Exists(privatePath))
            {
                Path.GetDirectoryName(Path.GetFullPath(privatePath))!.EnsureDirectory();
                using var rsa = RSA.Create(2048);
                File.WriteAllText(privatePath, rsa.ExportRSAPrivateKeyPem());
                File.WriteAllText(GetPublicKeyPath(conf), rsa.ExportRSAPublicKeyPem());
            }
        }
        return privatePath;
    }
}
