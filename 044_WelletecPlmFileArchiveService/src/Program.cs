/*
 * Runs as a Windows-hosted HTTPS web service that demands client certificates, or, when started
 * with "--generate-certs", writes a self-signed server certificate and a client certificate signed
 * by it as PFX files, then exits. Main builds the XML logger provider first so that startup
 * failures can be logged, then hands the same provider to CreateHostBuilder for the host's
 * logging. The host reads appsettings.json to find the settings folder and loads settings.json
 * from it. Kestrel binds the configured address and port with that server certificate, and accepts
 * only client certificates whose chain ends at it.
 */
using Welletec.Plm.FileArchiveService.Configuration;
using Welletec.Plm.FileArchiveService.Logging;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Welletec.Plm.FileArchiveService
{
    public class Program
    {
        private static XmlLoggerProvider? _loggerProvider;

        static Program()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// Точка входа в приложение
        /// </summary>
        /// <param name="args">Параметры запуска</param>
        public static void Main(string[] args)
        {
            // Only the first argument is compared, case-insensitively; any other value falls
            // through to normal service startup.
            if (args is not null && args.Any())
            {
                switch (args[0].ToLowerInvariant())
                {
                    case "--generate-certs":
                        {
                            // Host and destination are optional positions: "--generate-certs"
                            // alone yields two nulls, and CreateServiceCertificates then throws
                            // for the missing host, which the catch below prints.
                            string? host = args.ElementAtOrDefault(1);
                            string? destination = args.ElementAtOrDefault(2);
                            Console.WriteLine("Создание сертификатов службы файлового архива ЛОЦМАН:PLM...");

                            try
                            {
                                CreateServiceCertificates(host!, destination!);
                            }
                            catch (Exception ex)
                            {
                                Console.Error.WriteLine($"Ошибка {ex.GetType().FullName}: {ex.Message}");
                            }

                            Console.WriteLine("Завершение работы приложения...");
                            // Certificate generation never starts the web host.
                            return;
                        }
                }
            }

            // Built before the host so that the catch below has a logger even when configuration
            // or Kestrel setup throws during Build or Run.
            _loggerProvider = GetLoggerProvider();
            var logger = _loggerProvider.CreateLogger("FileArchive Service Startup");

            try
            {
                CreateHostBuilder(args).Build().Run();
            }
            catch (Exception ex)
            {
                // A missing EtcPath or certificate path ends up here, is logged by message only,
                // and the process exits with code 1.
                logger.LogError(ex.Message);
                Environment.ExitCode = 1;
            }
            finally
            {
                // Closed on success and on failure alike, because the same instance also serves as
                // the host's logger provider.
                _loggerProvider.Close();
            }
        }

        /// <summary>
        /// Создать построитель для запуска приложения как веб-службы
        /// </summary>
        [ExcludeFromCodeCoverage]
        public static IHostBuilder CreateHostBuilder(string[] args)
        {
            // Appsettings.Development.json нужен чтобы запустить приложение налету
            // без установки на диск и без задания настроек в консоли
            var hostBuilder = Host.CreateDefaultBuilder(args);

            // Lets the process run under the Windows Service Control Manager; the builder is
            // unchanged when started from a console.
            hostBuilder.UseWindowsService();

            // Points relative paths, such as "appsettings.json" below and in GetLoggerProvider, at
            // the executable's folder instead of the launch folder.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            hostBuilder.ConfigureHostConfiguration(configBuilder =>
            {
                // Добавим настройки из папки etc в конфигурацию приложения
                var initialConfig = new ConfigurationBuilder()
                                        .AddJsonFile("appsettings.json")
                                        .AddJsonFile("appsettings.Development.json", true)
                                        .Build();

                // EtcPath decides where settings.json lives, so the host configuration depends on
                // this pre-read of appsettings files.
                var appConf = initialConfig.Get<ApplicationConfiguration>()!;

                if (string.IsNullOrWhiteSpace(appConf.EtcPath))
                {
                    throw new Exception("Расположение каталога настроек сервиса не задано");
                }

                configBuilder.AddJsonFile(Path.Combine(appConf.EtcPath, "settings.json"));
            });

            // Main has already set the field; when CreateHostBuilder is called without Main, the
            // field is null and a provider is built here.
            _loggerProvider ??= GetLoggerProvider();

            hostBuilder.ConfigureLogging((context, logging) =>
            {
                logging.Services.AddSingleton<IHttpContextAccessor, HttpContextAccessor>();
                logging.Services.AddSingleton<ApplicationConfiguration>();
                logging.Services.AddSingleton<XmlLoggerConfiguration>();
                // Returns the existing instance instead of letting the container create one, so
                // startup logging and host logging share one provider.
                logging.Services.AddSingleton<ILoggerProvider, XmlLoggerProvider>(_ => _loggerProvider);
                LoggerProviderOptions.RegisterProviderOptions<XmlLoggerConfiguration, XmlLoggerProvider>(logging.Services);
                logging.Services.AddOptions<XmlLoggerConfiguration>().ValidateDataAnnotations();
            });

            hostBuilder
                .ConfigureWebHostDefaults(webBuilder =>
                {
                    webBuilder
                        .UseStartup<Startup>()
                        .UseKestrel(
                            (builderContext, serverOptions) =>
                            {
                                // Binds from the host configuration, which includes settings.json
                                // from the EtcPath folder.
                                var serverConfig = builderContext.Configuration.Get<ServiceConfiguration>()!;
                                // "host" in settings.json binds one address only; without it every interface is used.
                                Action<int, Action<ListenOptions>> listen = string.IsNullOrWhiteSpace(serverConfig.Host)
                                    ? serverOptions.ListenAnyIP
                                    : (port, configure) => serverOptions.Listen(System.Net.IPAddress.Parse(serverConfig.Host), port, configure);
                                // One HTTPS endpoint on the configured port, either on every
                                // interface or on the single parsed Host address.
                                listen(serverConfig.Port, listener =>
                                    listener.UseHttps(https =>
                                    {
                                        // Allow SSL Client Cert Authentication
                                        // Needed for Client Cert Authentication with either IIS or Kestrel
                                        if (string.IsNullOrWhiteSpace(serverConfig.PrivateCertPath))
                                        {
                                            throw new Exception("Не задано расположение файла сертификата безопасности");
                                        }

                                        // Loaded without a password, which matches the
                                        // "server.pfx" written by ExportPkcsCertificate.
                                        var serverCertificate = new X509Certificate2(File.ReadAllBytes(serverConfig.PrivateCertPath));
                                        https.ServerCertificate = serverCertificate;
                                        // The TLS handshake fails for any client that offers no
                                        // certificate.
                                        https.ClientCertificateMode = Microsoft.AspNetCore.Server.Kestrel.Https.ClientCertificateMode.RequireCertificate;
                                        // The verdict comes only from the chain build below: a
                                        // client certificate is accepted only if its chain ends at
                                        // this server certificate used as the sole custom root, as
                                        // "client.pfx" from CreateServiceCertificates does.
                                        https.ClientCertificateValidation = (clientCertificate, trustChain, policyErrors) =>
                                        {
                                            trustChain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
                                            trustChain.ChainPolicy.CustomTrustStore.Add(serverCertificate);
                                            return trustChain.Build(clientCertificate);
                                        };
                                    })
                                );
                            })
                        .UseUrls([]);
                });

            return hostBuilder;
        }

        /// <summary>
        /// Получить экземпляр провайдера для журналирования
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static XmlLoggerProvider GetLoggerProvider()
        {
            // Reads only the appsettings files, not settings.json, so logger settings must be in
            // appsettings.json or the Development file.
            var appConfig = new ConfigurationBuilder()
                                .AddJsonFile("appsettings.json")
                                .AddJsonFile("appsettings.Development.json", true)
                                .Build();

            var services = new ServiceCollection();
            // A separate container whose only job is to build the provider with its bound options
            // before the host exists.
            services.AddScoped<IConfiguration>(_ => appConfig)
                .AddOptions()
                    .AddSingleton<IHttpContextAccessor, HttpContextAccessor>()
                    .AddSingleton<XmlLoggerProvider>()
                    .AddScoped<ApplicationConfiguration>()
                    .AddScoped<XmlLoggerConfiguration>()
                    .Configure<ApplicationConfiguration>(appConfig)
                    .Configure<XmlLoggerConfiguration>(appConfig);
            LoggerProviderOptions.RegisterProviderOptions<XmlLoggerConfiguration, XmlLoggerProvider>(services);
            var servicesProvider = services.BuildServiceProvider();
            return servicesProvider.GetRequiredService<XmlLoggerProvider>();
        }

        /// <summary>
        /// Generates the server certificate first, because it signs the client certificate, and
        /// writes "server.pfx" and "client.pfx" into the destination folder.
        /// </summary>
        private static void CreateServiceCertificates(string serviceHost, string destinationDir)
        {
            if (string.IsNullOrWhiteSpace(serviceHost))
            {
                throw new ArgumentException("Не задано имя сервиса файловых архивов", nameof(serviceHost));
            }

            if (string.IsNullOrWhiteSpace(destinationDir))
            {
                // An omitted destination argument means the current directory.
                destinationDir = Directory.GetCurrentDirectory();
            }

            // Creates the folder if it is absent and normalizes it to a full path for the exported
            // file names.
            destinationDir = Directory.CreateDirectory(destinationDir).FullName;

            var hashAlgorithm = HashAlgorithmName.SHA512;

            // Типы ключей аутентификации для сертификата сервера
            var serverAuth = Oid.FromOidValue("1.3.6.1.5.5.7.3.1", OidGroup.EnhancedKeyUsage);
            var clientAuth = Oid.FromOidValue("1.3.6.1.5.5.7.3.2", OidGroup.EnhancedKeyUsage);

            // Both certificates are valid from now until DateTimeOffset.MaxValue, so they never
            // expire in practice.
            var now = DateTimeOffset.UtcNow;
            var distantFuture = DateTimeOffset.MaxValue;

            Console.WriteLine($"Cертификат защиты соединения с сервисом ФА \"{serviceHost}\"");
            var serverKey = RSA.Create(4096);
            var request = new CertificateRequest($"CN=LOODSMAN:PLM File Archive Service ({serviceHost})", serverKey, hashAlgorithm, RSASignaturePadding.Pkcs1);

            // The server certificate carries both roles, so the same certificate can act as a TLS
            // server and as a client.
            var serverRoles = new OidCollection();
            serverRoles.Add(serverAuth);
            serverRoles.Add(clientAuth);

            // Self-signed, so it becomes the custom root that the Kestrel validation callback
            // trusts.
            using var serverCertificate = CreateServerCert(request, serverRoles, now, distantFuture);
            ExportPkcsCertificate(serverCertificate, serverKey, destinationDir, "server");

            Console.WriteLine("Cертификат аутентификации клиентов службы");
            // The client gets its own key pair rather than reusing the server key.
            var clientKey = RSA.Create(4096);
            var rerequest = new CertificateRequest($"CN=LOODSMAN:PLM File Archive Service ({serviceHost}) - Client", clientKey, hashAlgorithm, RSASignaturePadding.Pkcs1);

            var clientRoles = new OidCollection();
            clientRoles.Add(clientAuth);

            // Signed with the server certificate's private key, which is present because
            // CreateSelfSigned returns it with the key attached.
            using var clientCertificate = CreateClientCert(serverCertificate, rerequest, clientRoles, now, distantFuture);
            ExportPkcsCertificate(clientCertificate, clientKey, destinationDir, "client");

            // Создание сертификата
            [ExcludeFromCodeCoverage]
            static X509Certificate2 CreateServerCert(CertificateRequest request, OidCollection roles, DateTimeOffset issuedOn, DateTimeOffset expiresOn)
            {
                // В качестве корневого используется сертификат для защиты соединения между службами
                // Добавить расширения по сертификату
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                // The subject key identifier lets chain building match this certificate as issuer
                // of the client certificate.
                request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
                // KeyCertSign is what allows this certificate to sign the client certificate in
                // CreateClientCert.
                request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.CrlSign | X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.DigitalSignature, true));
                request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(roles, true));

                return request.CreateSelfSigned(issuedOn, expiresOn);
            }

            // Issues an end-entity certificate: no CA flag, digital signature use only, and the
            // client-auth role from the caller.
            [ExcludeFromCodeCoverage]
            static X509Certificate2 CreateClientCert(X509Certificate2 issuer, CertificateRequest request, OidCollection roles, DateTimeOffset issuedOn, DateTimeOffset expiresOn)
            {
                // добавление расширений    
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
                request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
                request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature, true));
                request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(roles, true));

                // The expiry is cut to whole seconds: with MaxValue, the 9,999,999 sub-second
                // ticks are removed, giving 23:59:59.0000000. The issuer's stored NotAfter holds
                // only whole seconds, and Create rejects a later expiry than the issuer's. The
                // serial number is the eight bytes from BitConverter of the issue time's binary
                // form.
                return request.Create(issuer, issuedOn, expiresOn.AddTicks(-(expiresOn.Ticks % TimeSpan.TicksPerSecond)), BitConverter.GetBytes(issuedOn.DateTime.ToBinary()));
            }
        }

        [ExcludeFromCodeCoverage]
        internal static void ExportPkcsCertificate(X509Certificate2 certificate, RSA privateKey, string destination, string fileName)
        {
            // Round-trips the public part through DER to get a certificate loaded with exportable
            // flags, then attaches the RSA key so that the PFX export includes it.
            var exportable = new X509Certificate2(certificate.Export(X509ContentType.Cert), (string?)null, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet).CopyWithPrivateKey(privateKey);
            // ChangeExtension turns "server" into "server.pfx".
            var fullName = Path.Combine(destination, Path.ChangeExtension(fileName, "pfx"));
            Console.WriteLine($"Экспорт файла обмена персональной информацией \"{fullName}\"");
            // No password is passed to Export, so Kestrel can load the server file with the plain
            // constructor used above.
            File.WriteAllBytes(fullName, exportable.Export(X509ContentType.Pfx));
        }
    }
}
