/*
 * Converts the server configuration object graph to and from its DTO counterpart, one field at a
 * time. ToDto builds the whole DTO tree in one nested initializer. ToConfig on the root hands each
 * of the four sections (repository, authentication, security, synchronization) to its own public
 * overload, so a single section can also be converted on its own. Both directions carry the same
 * members, so ToConfig(ToDto(c)) gives back those values of c. Every section and nested object is
 * read without a null check, so each must be present on the input.
 */
using Welletec.Common.Web.Server.Configuration;

namespace Welletec.Common.Web.Server.Administration;

static class DataModelsExtensions
{
    /// <summary>
    /// Each new() creates the DTO section type inferred from the property it is assigned to. Every
    /// value is read straight from the matching config member, and the RabbitMQ password and
    /// certificate passphrase are carried over like any other field.
    /// </summary>
    public static ServerConfigDto ToDto(this Configuration.ServerConfig config)
    {
        return new ServerConfigDto
        {
            Repository = new()
            {
                Location = config.Repository.Location,
            },

            Authentication = new()
            {
                PrivateKeyPath = config.Authentication.PrivateKeyPath,
                PublicKeyPath = config.Authentication.PublicKeyPath,
                TrustedCertificatesPath = config.Authentication.TrustedCertificatesPath,
            },

            Security = new()
            {
                MaximumInactivityDays = config.Security.MaximumInactivityDays,
                MaximumFaultLoginAttempts = config.Security.MaximumFaultLoginAttempts,
                SuperUser = config.Security.SuperUser,
                Passwords = new()
                {
                    MinimumLength = config.Security.Passwords.MinimumLength,
                    ValidityPeriod = config.Security.Passwords.ValidityPeriod,
                    HistoryLength = config.Security.Passwords.HistoryLength,
                    MinChangedChars = config.Security.Passwords.MinChangedChars,
                    RequiredChars = config.Security.Passwords.RequiredChars,
                },
            },

            Synchronization = new()
            {
                IsEnabled = config.Synchronization.IsEnabled,
                RabbitMq = new()
                {
                    Host = config.Synchronization.RabbitMq.Host,
                    Port = config.Synchronization.RabbitMq.Port,
                    VirtualHost = config.Synchronization.RabbitMq.VirtualHost,
                    ApiPort = config.Synchronization.RabbitMq.ApiPort,
                    User = config.Synchronization.RabbitMq.User,
                    Password = config.Synchronization.RabbitMq.Password,
                    Ssl = new()
                    {
                        Enabled = config.Synchronization.RabbitMq.Ssl.Enabled,
                        ServerName = config.Synchronization.RabbitMq.Ssl.ServerName,
                        CertPath = config.Synchronization.RabbitMq.Ssl.CertPath,
                        CertPassphrase = config.Synchronization.RabbitMq.Ssl.CertPassphrase,
                        IgnoreRemoteCertificateChainErrors = config.Synchronization.RabbitMq.Ssl.IgnoreRemoteCertificateChainErrors,
                    },
                },
            },
        };
    }

    /// <summary>
    /// The section calls resolve by argument type to the overloads below. A section added to
    /// ServerConfig therefore needs its own overload and a line here, or this method leaves that
    /// section unset.
    /// </summary>
    public static Configuration.ServerConfig ToConfig(this ServerConfigDto config)
    {
        return new Configuration.ServerConfig
        {
            Repository = ToConfig(config.Repository),
            Authentication = ToConfig(config.Authentication),
            Security = ToConfig(config.Security),
            Synchronization = ToConfig(config.Synchronization),
        };
    }

    public static Configuration.RepositoryConfig ToConfig(this RepositoryConfigDto config)
    {
        return new Configuration.RepositoryConfig
        {
            Location = config.Location,
        };
    }

    public static Configuration.AuthenticationConfig ToConfig(this AuthenticationConfigDto config)
    {
        return new Configuration.AuthenticationConfig
        {
            PrivateKeyPath = config.PrivateKeyPath,
            PublicKeyPath = config.PublicKeyPath,
            TrustedCertificatesPath = config.TrustedCertificatesPath,
        };
    }

    /// <summary>
    /// The password rules are rebuilt inline rather than through a separate overload, so they can
    /// only be converted as part of the whole security section.
    /// </summary>
    public static Configuration.SecurityConfig ToConfig(this SecurityConfigDto config)
    {
        return new Configuration.SecurityConfig
        {
            MaximumInactivityDays = config.MaximumInactivityDays,
            MaximumFaultLoginAttempts = config.MaximumFaultLoginAttempts,
            SuperUser = config.SuperUser,
            Passwords = new()
            {
                MinimumLength = config.Passwords.MinimumLength,
                ValidityPeriod = config.Passwords.ValidityPeriod,
                HistoryLength = config.Passwords.HistoryLength,
                MinChangedChars = config.Passwords.MinChangedChars,
                RequiredChars = config.Passwords.RequiredChars,
            },
        };
    }

    /// <summary>
    /// Reverses the synchronization part of ToDto. The nested RabbitMQ and SSL objects are built
    /// inline, so a member added to either must be mapped in both directions to keep a round trip
    /// complete.
    /// </summary>
    public static Configuration.SynchronizationConfig ToConfig(this SynchronizationConfigDto config)
    {
        return new Configuration.SynchronizationConfig
        {
            IsEnabled = config.IsEnabled,
            RabbitMq = new()
            {
                Host = config.RabbitMq.Host,
                Port = config.RabbitMq.Port,
                VirtualHost = config.RabbitMq.VirtualHost,
                ApiPort = config.RabbitMq.ApiPort,
                User = config.RabbitMq.User,
                Password = config.RabbitMq.Password,
                Ssl = new()
                {
                    Enabled = config.RabbitMq.Ssl.Enabled,
                    ServerName = config.RabbitMq.Ssl.ServerName,
                    CertPath = config.RabbitMq.Ssl.CertPath,
                    CertPassphrase = config.RabbitMq.Ssl.CertPassphrase,
                    IgnoreRemoteCertificateChainErrors = config.RabbitMq.Ssl.IgnoreRemoteCertificateChainErrors,
                },
            },
        };
    }
}
