using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Console.Data.ErrorHandle;
using Welletec.GARVANEX.Console.Data.Services;
using Scalar.AspNetCore;
using Welletec.GARVANEX.PGSQL;
using Welletec.GARVANEX.RepoSettings;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using MudBlazor.Services;
using NLog.Config;
using NLog.Extensions.Logging;
using IServiceProvider = System.IServiceProvider;

namespace Welletec.GARVANEX.Console
{
    public class Program
    {
        public static HttpClient httpClient = new HttpClient();
        public static int ProcessId { get; set; } = 0;
        
        public static HTTPS_STATE HttpsState { get; set; } = HTTPS_STATE.enabled;
        
        public static List<string> LoadingErrors = [];

        public static bool MainLayoutLoadingError { get; private set; } = false;
        
        public static WebApplication? App { get; set; }

        public static IConfiguration Configuration { get; set; }

        public static string ConfigPath { get; private set; } = "";

        public static Proto.IRootContext _clientrootcontext { get; set; }
        public static Proto.IRootContext _console { get; set; }

        public static string MonitorHost { get; set; }
        

        public static string RootAddress { get; set; } = "/";

        /// <summary>
        /// Использовать дополнительные символы в качестве Unicode-раздилителей
        /// </summary>
        public static bool UnicodeShield { get; set; } = false;

        public static bool SimpleConnectionManager { get; set; } = false;

        public static string CurrentIPs { get; set; } = "";

        public static int? PortHttp { get; set; } = null;

        public static int? PortHttps { get; set; } = null;
        
        private static string configVariablesPath { get; set; } = string.Empty;
        
        public static async Task Main(string[] args)
        {
            List<string> StartErrorMessages = [];
            List<string> StartAccessMessages = []; 
            bool logEnabled = NLog.LogManager.IsLoggingEnabled();
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            
            #region //*** Настройки приложения, Конфигурация ***

            List<IConfigurationSource> jsonConfigSources = [];
            // Collect first and remove afterwards, because removing from Sources while enumerating
            // it would throw. This drops every JSON source that CreateBuilder registered
            // (appsettings.json and its environment variant), so the only JSON settings are the
            // ones streamed in below. Environment variable and command-line sources stay.
            foreach (var configSrc in builder.Configuration.Sources.Where(src => src is Microsoft.Extensions.Configuration.Json.JsonConfigurationSource))
            {
                jsonConfigSources.Add(configSrc);
            }
            jsonConfigSources.ForEach(src => builder.Configuration.Sources.Remove(src)); 
            
            CommonData.Hostname = NetworkFunctions.GetHostName();
            CommonData.MyDNSName = NetworkFunctions.MyMonitorName();
            // When neither assembly carries a version, 5.1 is used.
            CommonData.AppVersion = Assembly.GetExecutingAssembly().GetName().Version ?? typeof(Program).Assembly.GetName().Version ?? new Version(5,1);
            CommonData.RootPath = NamingOptions.GetExecutionPath();
            CommonData.TempPath = await FileSystemFunctions.GetTempFolderPath(CommonData.AppVersion.Major);
            CommonData.ProtoPort = 7182;
            CommonData.AppName = Assembly.GetEntryAssembly()?.GetName().Name ?? "Welletec.GARVANEX.Console";
            CommonData.IPAddress = NetworkFunctions.GetHostIPAddress();
            NLog.GlobalDiagnosticsContext.Set("appVersion", CommonData.AppVersion.ToString()); 
            ProcessId = Environment.ProcessId;
            // ASPNETCORE_ENVIRONMENT wins, then DOTNET_ENVIRONMENT, then "Production".
            string envMode = Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT") ?? "";
            if(envMode.Empty()) envMode = Environment.GetEnvironmentVariable("DOTNET_ENVIRONMENT") ?? "Production";
            
            System.Console.WriteLine($"EnvironmentMode: {envMode}");
            

            CommonData.ServerName = Environment.GetEnvironmentVariable("COMPUTERNAME") ?? Environment.MachineName;

            // The debug settings file is chosen only on Windows, and only when the mode is exactly
            // "LocalDevelopment" (case-sensitive).
            var defaultConfigPath = Path.Combine(CommonData.RootPath, "STARTSETTINGS", 
                !CommonData.IsLinux && envMode == "LocalDevelopment" ? "startsettingsDebug.json" :
                "startsettings.json");

            var configFolderResult = await DBConfig.GetConfigFolder(CommonData.AppVersion);
            var prevConfigPath = configFolderResult.prev_path;
            
            // On this branch configVariablesPath stays empty, so the variables file is never read
            // and the develop flags keep their defaults.
            if (configFolderResult.config_path.Empty()) // ПЕРЕЙТИ К ФАЙЛУ НАСТРОЕК ПО УМОЛЧАНИЮ
            {
                ConfigPath = defaultConfigPath;
                LoadingErrors.Add($"Внимание! {configFolderResult.msg}");
                System.Console.WriteLine(configFolderResult.msg);
            }
            else
            {
                configVariablesPath = Path.Combine(configFolderResult.config_path,
                    CommonData.IsLinux ? "variables.conf" : "variables.ini");
                // The substring test is case-insensitive, so both "Development" and
                // "LocalDevelopment" count as develop.
                await Program.GetGARVANEXVariables(envMode.Contains("develop", StringComparison.InvariantCultureIgnoreCase));

                var configPathResult = await DBConfig.GetConfigPath(configFolderResult.config_path, prevConfigPath, defaultConfigPath, envMode);
                ConfigPath = configPathResult.config_path;
                if (!configPathResult.msg.Empty())
                {
                    LoadingErrors.Add(configPathResult.msg);
                    System.Console.WriteLine(configPathResult.msg);
                }
            }

            #region //** Ручное обновление файла конфигурации через системные переменные
       
                //HTTP
                int port;
                port = ConfigVariables.GetInt(nameof(PortHttp));
                if (port != 0)
                {
                    // 0 means the variable is absent and is skipped silently. 6000 and negative
                    // values are rejected and logged after startup. For example, 8080 is accepted,
                    // while 6000 and -1 are recorded as errors.
                    if (port is not 6000 and > 0)
                    {
                        PortHttp = port;
                        System.Console.WriteLine($"ПОЛУЧЕНО ЗНАЧЕНИЕ СИСТЕМНОЙ ПЕРЕМЕННОЙ {nameof(PortHttp)} = {port}");
                    }
                    else
                    {
                        StartErrorMessages.Add($"ПОЛУЧЕНО НЕДОПУСТИМОЕ ЗНАЧЕНИЕ СИСТЕМНОЙ ПЕРЕМЕННОЙ {nameof(PortHttp)} = {port}");
                        System.Console.WriteLine($"ПОЛУЧЕНО НЕДОПУСТИМОЕ ЗНАЧЕНИЕ СИСТЕМНОЙ ПЕРЕМЕННОЙ {nameof(PortHttp)} = {port}");
                    }
                }

                //HTTPS
                port = ConfigVariables.GetInt(nameof(PortHttps));
                if (port != 0)
                {
                    if (port is not 6000 and > 0)
                    {
                        PortHttps = port;
                        System.Console.WriteLine($"ПОЛУЧЕНО ЗНАЧЕНИЕ СИСТЕМНОЙ ПЕРЕМЕННОЙ {nameof(PortHttps)} = {port}");
                    }
                    else
                    {
                        StartErrorMessages.Add($"ПОЛУЧЕНО НЕДОПУСТИМОЕ ЗНАЧЕНИЕ СИСТЕМНОЙ ПЕРЕМЕННОЙ {nameof(PortHttps)} = {port}");
                        System.Console.WriteLine($"ПОЛУЧЕНО НЕДОПУСТИМОЕ ЗНАЧЕНИЕ СИСТЕМНОЙ ПЕРЕМЕННОЙ {nameof(PortHttps)} = {port}");
                    }
                }
            #endregion
            
            bool useDefaultConfig = false;
            string envModeSimulation = String.Empty;
            // HTTPS starts enabled. Only a value that Boolean.TryParse accepts changes it: "true"
            // disables HTTPS, "false" keeps it. Any other value is printed and ignored.
            HttpsState = HTTPS_STATE.enabled;
            var configPath = ConfigPath;
            string configJson = String.Empty;
            
            var envNoHttps = ConfigVariables.GetVariable("GARVANEX5_NO_HTTPS");
            if (!envNoHttps.Empty())
            {
                System.Console.WriteLine("ПОЛУЧЕНО ЗНАЧЕНИЕ СИСТЕМНОЙ ПЕРЕМЕННОЙ GARVANEX5_NO_HTTPS = " + envNoHttps);
                if (Boolean.TryParse(envNoHttps, out var noHttps))
                {
                    HttpsState = noHttps ? HTTPS_STATE.disabled : HTTPS_STATE.enabled;
                }
            }

            //Сборка параметров подключения через https

            if (!string.IsNullOrEmpty(ConfigPath) && File.Exists(ConfigPath))
            {
                configJson = File.ReadAllText(configPath);
                // Strict validation is relaxed only for the LocalDevelopment mode.
                var configParseResult = await DBConfig.ValidateSettingsJson(ConfigPath, envMode != "LocalDevelopment");
                if (!configParseResult.Item1)
                {
                    StartErrorMessages.Add("Внимание! Обнаружены ошибки чтения файла конфигурации " + ConfigPath + ":");
                    StartErrorMessages.Add(configParseResult.Item2);
                    useDefaultConfig = true;
                }

                // After a failed validation the default file's text is used, but ConfigPath still
                // names the selected file. JsonSectionService and FixConfig below work on
                // ConfigPath, so they keep reading and writing the selected file.
                configPath = (useDefaultConfig ? defaultConfigPath : ConfigPath);
                configJson = File.ReadAllText(configPath);
                // A simulated mode in the file replaces the real one. It is read again from the
                // merged configuration further down.
                envModeSimulation = configJson.GetJsonValue("EnvironmentModeSimulation");
                if (!envModeSimulation.Empty())
                {
                    envMode = envModeSimulation;
                }
                CommonData.EnvironmentMode = envMode;
                try
                {

                    if (HttpsState == HTTPS_STATE.disabled)
                    {
                        System.Console.WriteLine("Старт с параметром \"Без подключения по https\"");
                        StartErrorMessages.Add("Старт с параметром \"Без подключения по https\"");
                        var resetHttpsResult = SSLCertificateService.RemoveAllHttpsEndpoints(configJson);
                        if (resetHttpsResult.result)
                        {
                            configJson = resetHttpsResult.commentedJson;
                        }
                        else
                        {
                            // Falling back to enabled makes the certificate check below run on the
                            // unchanged configJson.
                            HttpsState = HTTPS_STATE.enabled;
                            StartErrorMessages.Add("Не удалось сбросить подключение по https: " + resetHttpsResult.message);
                            System.Console.WriteLine("Не удалось сбросить подключение по https: " + resetHttpsResult.message);
                        }
                    }

                    if (HttpsState == HTTPS_STATE.enabled)
                    {
                        #region //*** Проверка наличия  файлов сертификатов для подключения по https и автоматическое
                        //***         удаление конечных точек подключения по https из файла конфигурации при их 
                        //***         отсутствии *********

                        var configEndpoints = SSLCertificateService.ParseConfigData(configJson, true);
                        List<HttpEndpoint> removeEndpoints = new();
                        if (configEndpoints.Count > 0)
                        {
                            foreach (var ePoint in configEndpoints)
                            {
                                if (ePoint.Source == CERTIFICATE_SOURCE.file)
                                {
                                    // A file-certificate endpoint is kept only if the certificate
                                    // file is found and at least one of the CA certificate or
                                    // private key is found. For example, certificate and key
                                    // present with no CA still passes.
                                    if (!ePoint.FileCertificate.Found || (!ePoint.FileCertificate.CACertificateFound && !ePoint.FileCertificate.PrivateKeyFound))
                                    {
                                        removeEndpoints.Add(ePoint);
                                    }
                                }
                            }
                        }
                        else
                        {
                            System.Console.WriteLine("Конечные точки для подключения по HTTPS не найдены");
                        }

                        if (removeEndpoints.Count > 0)
                        {
                            System.Console.WriteLine("Не для всех конечных точек для подключения по HTTPS найден файл сертификата");
                            var removeResult = SSLCertificateService.RemoveHttpsEndpoints(configJson, removeEndpoints);
                            if (removeResult.result)
                            {
                                // The state becomes breaked only when every parsed HTTPS endpoint
                                // was removed. The counts are comparable because removeEndpoints
                                // is built from configEndpoints. If removal fails, configJson and
                                // HttpsState stay as they were.
                                if (removeEndpoints.Count == configEndpoints.Count)
                                {
                                    HttpsState = HTTPS_STATE.breaked;
                                    System.Console.WriteLine("Все конечные точки для подключения по https отключены");
                                }
                                configJson = removeResult.commentedJson;
                            }
                        }
                        #endregion
                    }
                }
                catch(Exception ex)
                {
                    StartErrorMessages.Add("Не удалось прочитать файл конфигурации " + configPath + ": " + ex.Message);
                    if (useDefaultConfig)
                    {
                        LoadingErrors.Add("!!! Файл настроек по умолчанию((" + defaultConfigPath + ") поврежден: " + ex.Message);
                    }
                    else
                    {
                        useDefaultConfig = true;
                        configJson = File.ReadAllText(defaultConfigPath);
                    }
                }
                        
                #region //*** Обновление конечных точек в параметрах подключения при использовании системных переменных

                // Only the first plain-HTTP endpoint and the first HTTPS endpoint get the new
                // port; any further endpoints keep theirs. When no endpoint of a kind exists, that
                // override has no effect. This runs after the certificate check, so endpoints
                // removed there are not touched.
                if (PortHttp != null || PortHttps != null)
                {
                    var configEndpoints = SSLCertificateService.ParseConfigData(configJson, false);
                    var removeEndpoints = new List<HttpEndpoint>();
                    var update = false;
                    if (PortHttp != null && configEndpoints.Any(ep => !ep.Https))
                    {
                        var ePoint = configEndpoints.First(ep => !ep.Https);
                        ePoint.ReplacePort((int)PortHttp);
                        update = true;
                    }

                    if (PortHttps != null && configEndpoints.Any(ep => ep.Https))
                    {
                        var ePoint = configEndpoints.First(ep => ep.Https);
                        ePoint.ReplacePort((int)PortHttps);
                        update = true;
                    }

                    if (update)
                    {
                        configJson = SSLCertificateService.GetConfigWithEndpoints(configJson, configEndpoints);
                    }
                }
                #endregion
                
                // This is added after the port overrides, so PortHttp can never move it to another
                // port. If adding fails, configJson keeps its previous content.
                var addUpdateHttpPointResult = SSLCertificateService.AddHttpEndpoint(configJson, "HttpForUpdater", 7184, false); // Добавление точки получения HTTP-запросов на выполнение обновлений
                if (addUpdateHttpPointResult.result) configJson = addUpdateHttpPointResult.updatedConfigJson;
                
                // builder.Configuration is a ConfigurationManager, which loads a source as soon as
                // it is added, so the stream can be disposed right after. When the config file
                // doesn't exist, this whole block is skipped and no JSON settings are loaded at
                // all.
                using (var stream = configJson.ToStream())
                {
                    builder.Configuration.AddJsonStream(stream);
                }

                System.Console.WriteLine("ConfigPath: " + ConfigPath);

            }

            #endregion

            #region //*** Определение текущего IP-адреса ***
            string currentIP = string.Empty;
            string myHost = string.Empty;
            try
            {
                myHost = Dns.GetHostName();
                IPAddress[] ipList = Dns.GetHostEntry(myHost).AddressList;

                if (ipList.Count() > 0)
                {
                    for (int i = 0; i < ipList.Count(); i++)
                    {
                        StartAccessMessages.Add($"IP address {ipList[i].ToString()} address family {ipList[i].AddressFamily}");
                        System.Console.WriteLine($"IP address {ipList[i].ToString()} address family {ipList[i].AddressFamily}");
                        if (ipList[i].AddressFamily == AddressFamily.InterNetwork)
                        {
                            if ((!ipList[i].ToString().StartsWith("127.0.")) && (!ipList[i].ToString().StartsWith("169.")))
                            {
                                if (!String.IsNullOrEmpty(currentIP)) currentIP += "; ";
                                currentIP += ipList[i].ToString();
                                CommonData.IPAddress = ipList[i].ToString();
                            }
                        }
                    }
                }

                CurrentIPs = currentIP;

            }
            catch (Exception ex)
            {
                StartErrorMessages.Add("ipList.Get error: " + ex.Message);
            }

            #endregion

            builder.Services.AddSingleton<IConfiguration>(builder.Configuration);
            try
            {
                // These services read their section straight from the ConfigPath file, not from
                // the merged configuration built above.
                builder.Services.AddTransient(x => new JsonSectionService<PostgresSettings>("PostgresSettings", ConfigPath));
                builder.Services.AddTransient(x => new JsonSectionService<MailSettings>("MailSettings", ConfigPath));
            }
            catch (Exception ex)
            {
            }

            #region //*** Настройки хоста мониторинга ***
            try
            {
                MonitorHost = builder.Configuration.GetValue<string?>("ConsoleSettings:MonitorHost");
            }
            catch { }
            // A missing or empty setting falls back to "localhost".
            if (String.IsNullOrEmpty(MonitorHost))
            {
                MonitorHost = "localhost";
            }
            #endregion

            DBConfig.FixConfig<ConsoleAppSettings>(ConfigPath, "ConsoleSettings");
            
            #region //*** Режимы работы приложения BEGIN ***

            // The merged configuration has the final say on the simulated mode, so this overrides
            // the value read from the file earlier.
            envModeSimulation = builder.Configuration.GetValue<string?>("EnvironmentModeSimulation") ?? "";
            if (!envModeSimulation.Empty())
            {
                envMode = envModeSimulation;
            }

            CommonData.EnvironmentMode = envMode; 
            System.Console.WriteLine("Environment mode: " + envMode);
            
            MainLayoutLoadingError = builder.Configuration.GetValue<bool?>("MainLayoutLoadingError") ?? false;
            if (MainLayoutLoadingError)
            {
                System.Console.WriteLine("Ожидайте MainLayoutLoadingError!!!!!");
            }
          
            #endregion

            #region //*** Настройки электронной почты ***
            MailSettings mailSettings = new MailSettings();
            try
            {
                // A missing section yields default MailSettings. A binding failure is recorded and
                // the defaults are kept.
                mailSettings = builder.Configuration.GetSection("MailSettings").Get<MailSettings>() ?? new MailSettings();
            }
            catch (Exception ex)
            {
                LoadingErrors.Add("Не удалось загрузить настройки отправки email-сообщений из файла конфигурации: " + ex.Message);
            }
            #endregion

            #region //*** Регистрация сервисов приложения ***
            builder.Services.AddRazorPages();
            builder.Services.AddServerSideBlazor();
            builder.Services.AddMudServices();            
            builder.Services.AddSingleton<IPGSQL, ConsolePGSQLEngine>();
            builder.Services.AddSingleton<DBE>();
            builder.Services.AddSingleton<RepositorySettingsService>();
            builder.Services.AddSingleton<LinRepositoryService>();
            builder.Services.AddSingleton<WinRepositoryService>();
            builder.Services.AddSingleton<ConsoleFileRepoService>();
            builder.Services.AddSingleton<WorkSpace>();
            // IHostMonitoring resolves to the same WorkSpace singleton rather than creating a
            // second instance.
            builder.Services.AddSingleton<IHostMonitoring>(sp => sp.GetRequiredService<WorkSpace>());
            builder.Services.AddSingleton((x) => new MailService(mailSettings ?? new MailSettings()));
            builder.Services.AddSingleton<PerformanceService>();
            builder.Services.AddSingleton<RetryConveyer>(provider =>
                {
                    var loggerFactory = provider.GetRequiredService<ILoggerFactory>();
                    return new RetryConveyer(defaultMaxRetries: 5, 
                        maxConcurrency: 5, 
                        defaultInitialDelay: TimeSpan.FromSeconds(10), 
                        defaultMaxDelay: TimeSpan.FromSeconds(600), 
                        loggerFactory: loggerFactory);
                }
            );
            builder.Services.AddHostedService<ConsoleWorker>();
            builder.Services.AddHttpContextAccessor();
            builder.Services.AddScoped<NotifyService>();
           
          
            builder.Services.AddScoped<SessionData>();
            
            // Для полноценной работы dropdown-списков, вынесенных в отдельную роскладку
            builder.Services.AddScoped<Lazy<SessionData>>(sp =>
            {
                var s = sp.GetRequiredService<SessionData>();
                _ = s.CheckUser();           // запускает загрузку
                return new Lazy<SessionData>(() => s);
            });
            
            builder.Services.AddScoped<ClipboardService>();
            builder.Services.AddScoped<RepositoryManager>();
            builder.Services.AddScoped<Admin>();
            builder.Services.AddScoped<ConnectionInfo>();
            builder.Services.AddScoped<AgentNotificator>();
            builder.Services.AddTransient<JavaScriptService>();
            builder.Services.AddBlazoredLocalStorage();
            builder.Services.AddMudServices();
            builder.Services.AddHttpClient();
            builder.Services.AddMvc();
            #endregion
            
            #region //*** Настройка источников журналирования ***
            // Clear log providers
            builder.Logging.ClearProviders();
            // The more specific Microsoft.Hosting.Lifetime filter is also set to Error, so startup
            // and shutdown notices from the host are not logged.
            builder.Logging.SetMinimumLevel(CommonData.Production ? LogLevel.Warning : LogLevel.Information);
            builder.Logging.AddFilter("Microsoft", LogLevel.Error);
            builder.Logging.AddFilter("System", LogLevel.Error);
            builder.Logging.AddFilter("Welletec.GARVANEX.Console.ConsoleWorker", LogLevel.Error);
            builder.Logging.AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Error);
            // The NLog file name depends on the environment mode. The version is passed only on
            // Windows.
            var nlogConfigPath = NamingOptions.GetNLogConfigFileName(envMode, CommonData.RootPath, CommonData.IsLinux ? null : CommonData.AppVersion);
            var nlogConfig = new XmlLoggingConfiguration(nlogConfigPath);
            builder.Logging.AddNLog(nlogConfig, new NLogProviderOptions() { IncludeScopes = true});
            builder.Services.AddSingleton<IExceptionNotificationService, ExceptionNotificationService>();

            //***  Настройка CORS
            builder.Services.AddCors(options =>
            {
                options.AddPolicy("externalRequests", builder =>
                {
                    builder.WithOrigins([])
                        .AllowAnyHeader()
                        .AllowAnyMethod()
                        .AllowCredentials();
                });
            });
            
            // Регистрация сервисов API

            // Добавляет встроенную поддержку контроллеров
            builder.Services.AddControllers();
            // Подключение статичных ресурсов из кэша
            builder.WebHost.UseStaticWebAssets();
            // This takes effect only when the process is started by the Windows service manager.
            // Otherwise the host runs as a normal console app.
            builder.Host.UseWindowsService(options =>
            {
                options.ServiceName = "WelletecGARVANEX5Console";
            }); 
    
            //*** Добавляет генератор документации API документации
            builder.Services.AddEndpointsApiExplorer();
            builder.Services.AddSwaggerGen(c =>
            {
                c.SwaggerDoc("v1", new Microsoft.OpenApi.Models.OpenApiInfo
                {
                    Title = "ЦОК-API",
                    Version = "v1",
                    Description = "API приложения ЦОК (Аскон). Здесь можно получить данные о ПК, заданиях и файлах хранилища."
                });
    
                var xmlFileName = $"{Assembly.GetExecutingAssembly().GetName().Name}.xml";
                var xmlPath = Path.Combine(AppContext.BaseDirectory, xmlFileName);
                // The XML documentation file must be built next to the assembly for Swagger to
                // pick up comments.
                c.IncludeXmlComments(xmlPath);
            });
            #endregion
            
            
            App = builder.Build();
            CommonData.WebRootPath = App.Environment.WebRootPath;
            
            // Включение генерации Swagger
            App.UseSwagger();
            App.UseSwaggerUI(c =>
            {
                c.SwaggerEndpoint("/swagger/v1/swagger.json", "ЦОК-API V1");
                // The Swagger UI is served at /api, while the JSON document stays at
                // /swagger/v1/swagger.json, which Scalar also reads.
                c.RoutePrefix = "api";
            });
            App.MapScalarApiReference(options =>
            {
                options.WithOpenApiRoutePattern("/swagger/v1/swagger.json");
            });
        
            // Перенаправление на Scalar
            App.MapGet("/scalar", () => Results.Redirect("/scalar/v1"));
            
            // App.Urls holds the bound addresses only once the server has started, so OnStart must
            // run from this callback.
            App.Lifetime.ApplicationStarted.Register(() =>
            {
                Program.App = App;
                OnStart();
            });
            App.Lifetime.ApplicationStopping.Register(() =>
            {
                try
                {
                    Process process = Process.GetCurrentProcess();
                    foreach (ProcessThread pt in process.Threads)
                    {
                        // A thread can exit while it is being listed, so each thread is read in
                        // its own try block.
                        try
                        {
                            System.Console.WriteLine($"ID потока: {pt.Id}; Поток запущен: {pt.StartTime}; Активность: {pt.TotalProcessorTime}");
                            System.Console.WriteLine($"\t Состояние: {pt.ThreadState}");
                            System.Console.WriteLine($"\t Причина ожидания: {pt.WaitReason}");
                        }
                        catch { }
                    }
                }
                catch { }
            });

            #region //*** Определение используемых Middleware ***
            StartAccessMessages.Add("****************************************************************************************");
            StartAccessMessages.Add($"Console STARTED by user {Environment.UserDomainName} on platform {Environment.OSVersion}");
            StartAccessMessages.Add("ENVIRONMENT MODE: " + envMode);
            StartAccessMessages.Add("MonitorHost: " + MonitorHost);
            StartAccessMessages.Add("ExecutePath: " + CommonData.RootPath + " ");
            StartAccessMessages.Add("Host: " + myHost);
            StartAccessMessages.Add("IP: " + currentIP);
            StartAccessMessages.Add(OperatingSystem.IsLinux() ? "LINUX" : "WINDOWS");

            Program.Configuration = builder.Configuration;

            if (!CommonData.Development)
            {
                App.UseExceptionHandler("/error");
                App.UseHsts();
            }
            else
            {
                App.UseDeveloperExceptionPage();
            }

            // With HTTPS disabled or breaked, no HTTPS endpoint is left to redirect to.
            if (HttpsState == HTTPS_STATE.enabled)
            {
                App.UseHttpsRedirection();
            }
            
            //UseStaticFiles
            App.UseStaticFiles(new StaticFileOptions
            {
                OnPrepareResponse = ctx =>
                {
                    var headers = ctx.Context.Response.GetTypedHeaders();
                    // Scripts are served with no-cache so browsers revalidate them on every load,
                    // and Content-Encoding is dropped from their responses.
                    if (ctx.File.Name.EndsWith(".js"))
                    {
                        headers.CacheControl = new Microsoft.Net.Http.Headers.CacheControlHeaderValue
                        {
                            NoCache = true
                        };
                        ctx.Context.Response.Headers.Remove("Content-Encoding"); // не сжимать
                    }
                }
            });
            App.UseDefaultFiles();
            App.UseRouting();
            // CORS has to sit between UseRouting and UseEndpoints to apply to routed endpoints.
            App.UseCors("externalRequests");

            App.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
                endpoints.MapBlazorHub();
                endpoints.MapRazorPages();
                // Any path not matched above is handed to the Blazor host page, which does the
                // client-side routing.
                endpoints.MapFallbackToPage("/_Host");
            });
            #endregion
            
            // Loggers exist only after Build, so messages gathered during startup are written
            // here. Before this point they only went to the console.
            CommonData.AccessLogger = App.Services.GetService<ILoggerFactory>()?.CreateLogger("ConsoleAccess");
            CommonData.AppLogger = App.Services.GetService<ILoggerFactory>()?.CreateLogger("Welletec.GARVANEX.Console");
            StartErrorMessages.ForEach(err => CommonData.LogErrorPlus(err));
            LoadingErrors.ForEach(err => CommonData.LogErrorPlus(err));
            StartAccessMessages.ForEach(msg => CommonData.AccessLogger?.LogInformation(msg));
            CommonData.AccessLogger?.LogInformation("\n\nApplication started!");
            OrdinaryProcess.Init(CommonData.AppLogger);
            AuxIcons.Init();
            
            
            CommonData.LogInfo("AppContext.BaseDirectory: " + AppContext.BaseDirectory);
            CommonData.LogInfo("Execute path (root path): " + CommonData.RootPath);
            CommonData.LogInfo("Web root path: " + CommonData.WebRootPath);
            CommonData.LogInfo("Process path: " + Environment.ProcessPath);
            CommonData.LogInfo($"Файл конфигурации: {configPath}(Use default config: {useDefaultConfig})");
            
            CommonData.CheckDNS = NetworkFunctions.CheckDNS();
            var me = CommonData.CheckDNS.Item3.Find(p => p.ItsMe);
            // When the DNS check finds an entry for this host, its name replaces the one obtained
            // at startup.
            if (me != null) CommonData.MyDNSName = me.DNSName;
            
            App.Run();
        }

        /// <summary>
        /// Nothing is read until configVariablesPath is set. The file is always reloaded, but the
        /// flags are assigned only in develop mode. A non-empty name, matched case-insensitively,
        /// limits the update to that one flag.
        /// </summary>
        public static async Task GetGARVANEXVariables(bool develop, string name = "")
        {
            if (!configVariablesPath.Empty())
            {
                await ConfigVariables.Get(configVariablesPath);
                StringComparison ignoreCase = StringComparison.InvariantCultureIgnoreCase;
            
                if (develop)
                {
                    if (name.Empty() || name.Equals(nameof(CommonData.Demo), ignoreCase))
                    {
                        CommonData.Demo = ConfigVariables.GetBool(nameof(CommonData.Demo));
                    }
                    if (name.Empty() || name.Equals(nameof(SimpleConnectionManager), ignoreCase))
                    {
                        SimpleConnectionManager = ConfigVariables.GetBool(nameof(SimpleConnectionManager), false);
                    }
                    if (name.Empty() || name.Equals(nameof(CommonData.TestMode), ignoreCase))
                    {
                        CommonData.TestMode = ConfigVariables.GetBool(nameof(CommonData.TestMode));
                    }
                    if (name.Empty() || name.Equals(nameof(CommonData.DBDevelopment), ignoreCase))
                    {
                        CommonData.DBDevelopment = ConfigVariables.GetBool(nameof(CommonData.DBDevelopment));
                    }
                }
            }
        }

        /// <summary>
        /// If no http(s) address is bound, LocalPort defaults to 5000 and AppAddress keeps its
        /// earlier value. Started is set even when this block throws.
        /// </summary>
        private static void OnStart()
        {
            // Этот метод будет вызван при запуске
            System.Console.WriteLine("OnStart");
           
            try
            {
                var urls = App.Urls;
                var urlString = App.Urls.Any() ? String.Join(", ", App.Urls) : "NOT FOUND";
                System.Console.WriteLine("*************************************************");
                System.Console.WriteLine(">>> APPLICATION IS RUNNING ON " + urlString);
                var result = GetAppAddress(urls);
                if (result.Count > 0)
                {
                    CommonData.AppAddress = result.First();
                    CommonData.LocalPort = result.First().Port;
                }
                else CommonData.LocalPort = 5000;
                System.Console.WriteLine("APPLICATION ADDRESS: " + CommonData.AppAddress?.Address);
                System.Console.WriteLine($"LOCAL APPLICATION PORT: {CommonData.LocalPort}");

            }
            catch (Exception ex)
            {
                CommonData.LogError("OnStart error: " + ex.Message);
            }

            CommonData.Started = true;
        }

        public static List<AppHostAddress> GetAppAddress(IEnumerable<string> urls)
        {
            var result = new List<AppHostAddress>();
            if (urls.Count() > 0)
            {
                foreach (var url in urls)
                {
                    var app = new AppHostAddress();
                    var u = url.Trim('/');
                    int port = 0;
                    var us = u.SeparatePort();
                    Int32.TryParse(us.portnum, out port);
                    var hp = us.address.Split("/", StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
                    if (hp.Length > 0 && hp[0].ToLower().StartsWith("http"))
                    {
                        app.Https = hp[0].ToLower().StartsWith("https");
                        app.Port = port;
                        app.Host = us.address;
                        u = u.Replace("0.0.0.0", CommonData.IPAddress);
                        app.Address = u;
                        result.Add(app);
                    }
                }
            }
            return result;
        }

        private static void DeleteOldyLogs()
        {
            DateTime minDate = DateTime.Today.AddDays(-14);
            string winFolder = Environment.GetEnvironmentVariable("windir") ?? "C:\\Windows";
            string logPath = $"{winFolder}\\Temp\\GARVANEX\\{CommonData.AppVersion.Major}\\Logs\\Console";
            var logFiles = GARVANEXLog.GetLogFiles(logPath, "Console");

            foreach (var day in logFiles.Where(l => l.Date < minDate))
            {
                foreach (var num in day.Nums)
                {
                    try
                    {
                        File.Delete(num.FilePath);
                    }
                    catch (Exception ex)
                    {
                        CommonData.LogError("Ошибка при выполнеии процедуры удаления устаревших лог-файлов: Не удалось удалить файл " + num.FilePath + ": " + ex.Message);
                    }
                }
            }
        }
    }
    /// <summary>
    /// disabled comes from GARVANEX5_NO_HTTPS. breaked means every HTTPS endpoint was removed for
    /// missing certificate files.
    /// </summary>
#if STARTER_HTTPS_STATE // GlobalStaticConstants.cs holds the fuller HTTPS_STATE
    public enum HTTPS_STATE
    {
        enabled = 1, disabled = 0, breaked = 3
    }
#endif
}
