/*
 * Carries an SSL setup: a certificate path, its passphrase, a server name and a switch for
 * ignoring remote certificate chain errors. Each setting has a getter through RequestData and a
 * setter through SendData that share one backing field. After the base class gets first claim,
 * SetValue and GetValue map the same four meta indexes to those fields in both directions.
 */
namespace Welletec.Polynom.Api.Objects;

using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

internal sealed class SslConfiguration : ApiObject, ISslConfiguration
{
    private string _certificatePath;
    private string _certificatePassphrase;
    private string _serverName;
    private bool _ignoreRemoteCertificateChainErrors;

    public SslConfiguration(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    public string CertificatePath
    {
        get => RequestData(Meta.SslConfiguration.CertificatePath, ref _certificatePath);
        set => SendData(Meta.SslConfiguration.CertificatePath, ref _certificatePath, value);
    }

    public string CertificatePassphrase
    {
        get => RequestData(Meta.SslConfiguration.CertificatePassphrase, ref _certificatePassphrase);
        set => SendData(Meta.SslConfiguration.CertificatePassphrase, ref _certificatePassphrase, value);
    }

    public string ServerName
    {
        get => RequestData(Meta.SslConfiguration.ServerName, ref _serverName);
        set => SendData(Meta.SslConfiguration.ServerName, ref _serverName, value);
    }

    public bool IgnoreRemoteCertificateChainErrors
    {
        get => RequestData(Meta.SslConfiguration.IgnoreRemoteCertificateChainErrors, ref _ignoreRemoteCertificateChainErrors);
        set => SendData(Meta.SslConfiguration.IgnoreRemoteCertificateChainErrors, ref _ignoreRemoteCertificateChainErrors, value);
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.SslConfiguration.CertificatePath.Match(index))
        {
            // Strings use a reference cast, so null arrives as null, but the bool further down is
            // unboxed and throws on null.
            _certificatePath = (string)value;
        }
        else if (Meta.SslConfiguration.CertificatePassphrase.Match(index))
        {
            _certificatePassphrase = (string)value;
        }
        else if (Meta.SslConfiguration.ServerName.Match(index))
        {
            _serverName = (string)value;
        }
        else if (Meta.SslConfiguration.IgnoreRemoteCertificateChainErrors.Match(index))
        {
            _ignoreRemoteCertificateChainErrors = (bool)value;
        }
        else
        {
            // An index that matches none of the four fields returns false, so the caller knows
            // this class did not handle it.
            return false;
        }

        return true;
    }

    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        if (Meta.SslConfiguration.CertificatePath.Match(index))
        {
            // GetValue returns the raw fields without RequestData, so it reflects only what is
            // stored in each field at that moment.
            value = _certificatePath;
        }
        else if (Meta.SslConfiguration.CertificatePassphrase.Match(index))
        {
            value = _certificatePassphrase;
        }
        else if (Meta.SslConfiguration.ServerName.Match(index))
        {
            value = _serverName;
        }
        else if (Meta.SslConfiguration.IgnoreRemoteCertificateChainErrors.Match(index))
        {
            // The bool is boxed on the way out, matching the unboxing in SetValue.
            value = _ignoreRemoteCertificateChainErrors;
        }
        else
        {
            return false;
        }

        return true;
    }
}
