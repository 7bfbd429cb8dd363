/*
 * Reads and edits the security manager's external authorization settings and the broker
 * configuration behind them, and controls whether the application server consumes this storage's
 * broker queue. Public methods wrap their work in Run with the cancellation token; edits run
 * inside Transaction on the shared Session and return a model mapped afresh. Broker and SSL
 * settings are touched only when BrokerConfiguration is of the queue-broker configuration type;
 * otherwise reads hand null to the mapper and edits change nothing. Update, UpdateRabbitMq and
 * RefreshConsumer compose the finer-grained methods, each of which opens its own Run, while the
 * consumer methods work on the service configuration rather than on the Session.
 */
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Data.Models.Sso;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Sso;
using Welletec.Polynom.Web.Api.Data.Responses.Sso;
using Welletec.Polynom.Tools.Config.Factory;
using Welletec.Polynom.Tools.Extensions;
using IExternalAuthorization = Welletec.Polynom.Api.IExternalAuthorization;
using IRabbitMqConfiguration = Welletec.Polynom.Api.IRabbitMqConfiguration;
using ISslConfiguration = Welletec.Polynom.Api.ISslConfiguration;
using IWebExternalAuthorization = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sso.IExternalAuthorization;
using IWebRabbitMqConfiguration = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sso.IRabbitMqConfiguration;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    /// <summary>
    /// Репозиторий для работы с внешней авторизацией
    /// </summary>
    public class ExternalAuthorizationRepository : Repository, IExternalAuthorizationDataService
    {
        public ExternalAuthorizationRepository(IPolynomApiMapper mapper, ISession session) : base(mapper, session)
        {

        }

        /// <inheritdoc />
        public async Task<bool> CheckConnection(CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                // Returns false without calling the broker when the configuration is not the
                // queue-broker type, because the && stops before CheckConnection.
                return Session.SecurityManager.ExternalAuthorization.BrokerConfiguration is IRabbitMqConfiguration rabbitMqConfiguration && rabbitMqConfiguration.CheckConnection();
            }, cancellationToken);

        }
        
        /// <inheritdoc />
        public async Task<ExternalAuthorization> Edit(string url, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                return Transaction(Session, () =>
                {
                    IExternalAuthorization apiExternalAuthorization = Session.SecurityManager.ExternalAuthorization;
                    
                    // A null or empty url leaves the stored Url unchanged, so this method cannot
                    // clear it; the result is mapped inside the transaction after the assignment.
                    if (!string.IsNullOrEmpty(url)) { apiExternalAuthorization.Url = url; }
                
                    return Mapper.Map<ExternalAuthorization>(apiExternalAuthorization);
                });

            }, cancellationToken);
        }
        
        /// <inheritdoc />
        public async Task<IWebExternalAuthorization> Get(CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                IExternalAuthorization apiExternalAuthorization = Session.SecurityManager.ExternalAuthorization;
                // Produces the same mapping that Edit returns, cast to the web interface.
                return (IWebExternalAuthorization)Mapper.Map<ExternalAuthorization>(apiExternalAuthorization);
            }, cancellationToken);
        }
        
        /// <inheritdoc />
        public async Task<RabbitMqConfiguration> GetRabbitMQ(CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                // The as-cast gives null when the broker configuration is of another type, and
                // that null is what the mapper receives.
                IRabbitMqConfiguration rabbitMqConfiguration = Session.SecurityManager.ExternalAuthorization.BrokerConfiguration as IRabbitMqConfiguration;
                return Mapper.Map<RabbitMqConfiguration>(rabbitMqConfiguration);
            }, cancellationToken);
        }
        
        /// <inheritdoc />
        public async Task<SslConfiguration> GetSsl(CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                // Stays null unless the broker configuration is the queue type, since the SSL
                // block is reached only through it.
                ISslConfiguration sslConfiguration = null;
                if (Session.SecurityManager.ExternalAuthorization.BrokerConfiguration is IRabbitMqConfiguration rabbitMqConfiguration)
                {
                    sslConfiguration = rabbitMqConfiguration.SslConfiguration;
                }

                return Mapper.Map<SslConfiguration>(sslConfiguration);
            }, cancellationToken);
        }

        /// <inheritdoc />
        public async Task<RabbitMqConfiguration> RabbitMqEdit(string virtualHost,
            string host,
            string login,
            string password,
            int? port,
            string queueName,
            CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                return Transaction(Session, () =>
                {
                    // Each string is applied only when it is non-empty and the port only when it
                    // has a value, so null or "" keeps the stored field; for example, host "" with
                    // port 10 changes only the port.
                    if (Session.SecurityManager.ExternalAuthorization.BrokerConfiguration is IRabbitMqConfiguration rabbitMqConfiguration)
                    {
                        if (!string.IsNullOrEmpty(virtualHost))
                        {
                            rabbitMqConfiguration.VirtualHost = virtualHost;
                        }
                        
                        if (!string.IsNullOrEmpty(host))
                        {
                            rabbitMqConfiguration.Host = host;
                        }
                        
                        if (!string.IsNullOrEmpty(login))
                        {
                            rabbitMqConfiguration.Login = login;
                        }
                        
                        if (!string.IsNullOrEmpty(password))
                        {
                            rabbitMqConfiguration.Password = password;
                        }

                        if (port.HasValue)
                        {
                            rabbitMqConfiguration.Port = port.Value;
                        }
                        
                        if (!string.IsNullOrEmpty(queueName))
                        {
                            rabbitMqConfiguration.QueueName = queueName;
                        }
                    }

                    // The result is read back from the session after the edits, so it shows the
                    // stored values; it is mapped from null when the configuration is not the
                    // queue type.
                    return Mapper.Map<RabbitMqConfiguration>(Session.SecurityManager.ExternalAuthorization.BrokerConfiguration as IRabbitMqConfiguration);
                });

            }, cancellationToken);
        }
        
        /// <inheritdoc />
        public async Task<SslConfiguration> SslEdit(string certificatePath,
            string certificatePassphrase,
            string serverName,
            bool? ignoreRemoteCertificateChainErrors,
            CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                return Transaction(Session, () =>
                {
                    ISslConfiguration sslConfiguration = null;
                    if (Session.SecurityManager.ExternalAuthorization.BrokerConfiguration is IRabbitMqConfiguration rabbitMqConfiguration)
                    {
                        sslConfiguration = rabbitMqConfiguration.SslConfiguration;
                        // Edits need both the queue-type broker configuration and an existing SSL
                        // block; if either is missing, nothing is written and null is mapped.
                        if (sslConfiguration != null)
                        {
                            if (!string.IsNullOrEmpty(certificatePath))
                            {
                                sslConfiguration.CertificatePath = certificatePath;
                            }
                            
                            if (!string.IsNullOrEmpty(certificatePassphrase))
                            {
                                sslConfiguration.CertificatePassphrase = certificatePassphrase;
                            }
                            
                            if (!string.IsNullOrEmpty(serverName))
                            {
                                sslConfiguration.ServerName = serverName;
                            }
                            
                            // This flag is checked with HasValue, so false can be stored, whereas
                            // the strings treat empty as unchanged.
                            if (ignoreRemoteCertificateChainErrors.HasValue)
                            {
                                sslConfiguration.IgnoreRemoteCertificateChainErrors = ignoreRemoteCertificateChainErrors.Value;
                            }
                        }
                    }

                    return Mapper.Map<SslConfiguration>(sslConfiguration);
                });

            }, cancellationToken);
        }
        
        /// <inheritdoc />
        public async Task Usage(bool usage, CancellationToken cancellationToken = default)
        {
            await Run(() =>
            {
                // Usage is assigned as given, with no comparison against the current value.
                Transaction(Session, () => { Session.SecurityManager.ExternalAuthorization.Usage = usage; });
            }, cancellationToken);
        }
        
        /// <inheritdoc />
        public async Task UseSsl(bool useSsl, CancellationToken cancellationToken = default)
        {
            await Run(() =>
            {
                Transaction(Session, () =>
                {
                    IRabbitMqConfiguration rabbitMqConfiguration = Session.SecurityManager.ExternalAuthorization.BrokerConfiguration as IRabbitMqConfiguration;

                    // Does nothing when the broker configuration is not the queue type.
                    if (rabbitMqConfiguration != null) { rabbitMqConfiguration.UseSsl = useSsl; }
                });
            }, cancellationToken);
        }

        /// <summary>
        /// Applies url and usage in separate calls, each with its own Run and transaction, then
        /// reads the settings again. Usage is applied only when the Optional is set and holds a
        /// non-null value; a url that is set but empty still reaches Edit, which ignores it.
        /// </summary>
        public async Task<IWebExternalAuthorization> Update(Optional<string> url, Optional<bool?> usage, CancellationToken cancellationToken = default)
        {
            if (url.HasValue)
                await Edit(url.Value, cancellationToken);
            if (usage.HasValue && usage.Value.HasValue)
                await Usage(usage.Value.Value, cancellationToken);
            return await Get(cancellationToken);
        }

        /// <summary>
        /// Performs the same read as GetRabbitMQ, returned as the web interface type.
        /// </summary>
        public async Task<IWebRabbitMqConfiguration> GetRabbitMq(CancellationToken cancellationToken = default)
            => await GetRabbitMQ(cancellationToken);

        public async Task<IWebRabbitMqConfiguration> UpdateRabbitMq(Optional<string> virtualHost, Optional<string> host,
            Optional<string> login, Optional<string> password, Optional<int?> port, Optional<string> certificatePath,
            Optional<string> certificatePassphrase, Optional<string> serverName, Optional<bool?> useSsl,
            CancellationToken cancellationToken = default)
        {
            // The queue name and the ignore-chain-errors flag are passed as null, so this update
            // never changes them. Unset Optionals become default values, which the edit methods'
            // empty and HasValue checks treat as unchanged.
            await RabbitMqEdit(virtualHost.GetValueOrDefault(), host.GetValueOrDefault(), login.GetValueOrDefault(),
                password.GetValueOrDefault(), port.GetValueOrDefault(), null, cancellationToken);
            await SslEdit(certificatePath.GetValueOrDefault(), certificatePassphrase.GetValueOrDefault(),
                serverName.GetValueOrDefault(), null, cancellationToken);
            // UseSsl runs last, after the SSL fields are edited, and is skipped when the Optional
            // is unset or holds null.
            if (useSsl.HasValue && useSsl.Value.HasValue)
                await UseSsl(useSsl.Value.Value, cancellationToken);
            return await GetRabbitMq(cancellationToken);
        }

        /// <summary>
        /// The application server consumes the queues its service configuration (Service.xml of the
        /// data folder it shares with the web host) lists; this storage's queue is its broker's.
        /// </summary>
        public async Task<IGetConsumerResponse> GetConsumer(CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                // The consumer flag is true only when the service configuration's queue list
                // contains the queue name currently read from the Session.
                var serviceConfiguration = ServiceConfigurationFactory.EnsureGet();
                return (IGetConsumerResponse)new GetConsumerResponse
                {
                    ServerName = serviceConfiguration.DisplayName,
                    UseServerForConsume = serviceConfiguration.ExternalAuthorizationQueues.Contains(QueueName)
                };
            }, cancellationToken);
        }

        /// <summary>
        /// Adds this storage's queue to the server's queues or removes it, and saves the service
        /// configuration; the server's consumers take it at their next start.
        /// </summary>
        public async Task UseConsumer(bool useServerForConsume, CancellationToken cancellationToken = default)
        {
            await Run(() =>
            {
                var queueName = QueueName;
                var serviceConfiguration = ServiceConfigurationFactory.EnsureGet();
                var queues = serviceConfiguration.ExternalAuthorizationQueues;
                // When the list already matches the request, for example the queue is listed and
                // true is asked for, the method returns before Write, so the configuration is not
                // saved again.
                if (queues.Contains(queueName) == useServerForConsume)
                    return;

                if (useServerForConsume)
                    queues.Add(queueName);
                else
                    queues.Remove(queueName);
                // Saving happens only after the queue list has changed in one direction or the
                // other.
                serviceConfiguration.Write();
            }, cancellationToken);
        }

        /// <summary>
        /// Reads the service configuration again. The consumers themselves run in the application
        /// server, which starts them from that configuration; no client call restarts them.
        /// </summary>
        public async Task<IRefreshConsumerResponse> RefreshConsumer(CancellationToken cancellationToken = default)
        {
            // Refresh has no action of its own: it reuses GetConsumer's read and copies both
            // fields into the refresh response type.
            var consumer = await GetConsumer(cancellationToken);
            return new RefreshConsumerResponse { ServerName = consumer.ServerName, UseServerForConsume = consumer.UseServerForConsume };
        }

        /// <summary>The queue of this storage's message broker.</summary>
        private string QueueName => Session.SecurityManager.ExternalAuthorization.BrokerConfiguration?.QueueName;

        // Nothing builds the XLSX export of the external authorization's resources: the client API (027)
        // has no member for it and no part of the application server (021) or the wrappers writes it.
        public Task<string> GetExportFile(string name, string login, string password, bool integratedSecurity,
            CancellationToken cancellationToken = default)
            => throw new NotImplementedException();
    }
}
