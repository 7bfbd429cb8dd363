/*
 * Runs the repository-management web service. Main reads host details and settings, checks for a
 * first run or repeated failed starts, and rebuilds configuration so that one JSON file is the
 * only JSON source. It then registers singletons, Kestrel, cookie authentication, optional CORS
 * and Swagger, and runs the app. Once the server is listening, the ApplicationStarted callback
 * clears the failure counter, loads notification consoles and queues a read of every repository.
 * The minimal-API handlers find the signed-in user, turn each request into a repository command
 * for RepoUtilityDriver, and return a Result with its command id. Clients then poll or wait on
 * that id.
 */
using NLog;
using NLog.Web;
using System.Reflection;
using System.Text.Json;
using System.Net.Sockets;
using System.Text.Json.Serialization;
using WebApplicationRazor.Models;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.Models;
using Welletec.GARVANEX.RepoUtility.Models.Factory;
using static Welletec.GARVANEX.RepoUtility.StaticClasses.StaticAuthenticate;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http.Features;
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Configuration;
using Welletec.GARVANEX.RepoUtility.Models.Commands;
using Welletec.GARVANEX.RepoUtility.Models.Helpers;

namespace Welletec.GARVANEX.RepoUtility
{
    /// <summary>
    /// Класс запуска WebApplication
    /// </summary>
    public class Program
    {
        /// <summary>Количество неудачных запусков службы на одной команде для сброса настроек по умолчанию</summary>
        private static int MaxFailedCountToResetSetting = 3;
        /// <summary>Количество запросов подряд после полного прочтения репозитория после которого мы удаляем из списка рассылки.</summary>
        private static int MaxFailedConsoleRequest = 7;
        /// <summary>Период удаления консолей из рассылки уведомлений</summary>
        private static TimeSpan RemoveConsolePeriod = TimeSpan.FromHours(24);
        /// <summary>Объект блокировки для доступа к словарю консолей.</summary>
        private static object _locker = new object();
        /// <summary>Версия приложения</summary>
        public static Version AppVersion { get; private set; } = new Version();
        /// <summary>ip-адрес сервера</summary>
        public static string IP { get; private set; } = "127.0.0.1";
        /// <summary>
        /// Host name reported in the startup log. Set from RUCommonFunc.GetFQDN and left as
        /// "localhost" when that call throws any exception.
        /// </summary>
        public static string FQDN { get; private set; } = "localhost";
        /// <summary>
        /// Нужно ли использовать в веб-морде авторизацию
        /// </summary>
        public static bool RepoAuthentication { get; private set; } = false;
        /// <summary>Путь к каталогу сервиса</summary>
        public static string RootDirectory { get; private set; } = string.Empty;
        /// <summary>Консоли для рассылки уведомлений</summary>
        public static Dictionary<string, ConsoleNotify> Consoles { get; private set; } = new Dictionary<string, ConsoleNotify>();
        /// <summary>Настройки сервера</summary>
        public static ServiceSettings? ServiceSettings { get; private set; } = null;
        /// <summary>Приложение</summary>
        public static WebApplication? App = null;
        /// <summary>
        /// Внутренний логгер
        /// </summary>
        private static Logger? _logger = null;
        /// <summary>Внутренний логгер</summary>
        public static Logger? Logger => _logger;

        /// <summary>Точка входа службы</summary>
        /// <param name="args"></param>
        public static void Main(string[] args)
        {
            // The same name registers the CORS policy and is passed to UseCors and RequireCors.
            // The three uses must match, or the policy is not found.
            var policyName = "externalRequests";
            // Both flags are compared with the literal "yes" later on. Any other value, including
            // a missing one that becomes "no", leaves the feature off.
            var useCORS = "no";
            var useHTTPS = "no";
            var usedConfigFile = string.Empty;

            // Created before anything else so that failures in IP, FQDN or settings detection can
            // already be logged.
            _logger = LogManager.GetCurrentClassLogger();
            AppVersion = Assembly.GetExecutingAssembly().GetName().Version ?? new Version();
            RootDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? "";
            try 
            { 
                IP = RUCommonFunc.GetLocalIPAddress(); 
            }
            catch (SocketException ex)
            {
                _logger.Warn("Ошибка сети (получение IP): " + ex.Message);
            }
            // Unlike the IP lookup, any exception is caught here, leaving FQDN as "localhost".
            try 
            {
                FQDN = RUCommonFunc.GetFQDN();
            }
            catch (Exception ex)
            {
                _logger.Warn("Ошибка сети (получение FQDN): " + ex.Message); 
            }

            _logger.Info($"\n------------\tЗапуск службы управления репозиотриями ({AppVersion})\t------------\n");
            _logger.Info($"Параметры сервера\n\tFQDN: {FQDN}\n\tip: {IP}");

            // Always the file beside the binaries, never the content-root default. The same path
            // goes to CheckNewInstallation, the ServiceSettings singleton and RestoreFromBackup.
            usedConfigFile = Path.Combine(RootDirectory, "appsettings.json");
            _logger.Info("Используемый файл конфигурации: " + usedConfigFile);

            //Проверка наличия файла настроек с предыдущей установки
            CheckNewInstallation(usedConfigFile, _logger);

            // CheckNewInstallation has already run by this point, so a restored backup or a reset
            // to defaults is in the file before the builder loads it.
            try
            {
                var builder = WebApplication.CreateBuilder(args);
                _logger?.Info("BaseDirectory: " + AppContext.BaseDirectory);
                _logger?.Info("ContentRootPath: " + builder.Environment.ContentRootPath);
                _logger?.Info("IsDevelopment: " + (builder.Environment.IsDevelopment() ? "Да" : "Нет"));

                //Замена настроек на кастомный файл
                var configItemsToDelete = new List<IConfigurationSource>();
                // Collects every JSON source the default builder added, such as appsettings.json
                // and the environment-specific file. They are gathered into a separate list first
                // because removing items from Sources while the Where query enumerates it would
                // invalidate the enumeration.
                foreach (var item in builder.Configuration.Sources.Where(src => src is Microsoft.Extensions.Configuration.Json.JsonConfigurationSource))
                {
                    configItemsToDelete.Add(item);
                }
                // After this, environment variables and command-line arguments remain the only
                // non-JSON configuration sources.
                configItemsToDelete.ForEach(src => builder.Configuration.Sources.Remove(src));
                // Added last, so values in this file override environment variables and
                // command-line arguments that were registered earlier. The file is required, since
                // optional is not set, so a missing file fails startup into the outer catch and
                // its backup restore.
                builder.Configuration.AddJsonFile(usedConfigFile);

                //Чтение настроек приложения
                var repoAuthStr = builder.Configuration.GetValue<string>("RepoAuthentication");
                // A null check comes first because GetValue returns null when the key is absent.
                // RepoAuthentication then stays false.
                if (repoAuthStr != null)
                {
                    if (repoAuthStr == "yes") RepoAuthentication = true;
                }

                // Removes the default logging providers so that NLog is the only sink. The
                // ILogger<Program> instances injected into the handlers below also write through
                // NLog.
                builder.Logging.ClearProviders();
                builder.Host.UseNLog();
                builder.Services.AddRazorPages();
                builder.Services.AddEndpointsApiExplorer();
                // Supplies the Windows service name used when the process runs under the service
                // control manager. When it is started from a console, this registration has no
                // effect on how it runs.
                builder.Services.AddWindowsService(options =>
                {
                    options.ServiceName = "Служба управления репозиториями";
                });
                // The Service class starts and stops with the host as a background hosted service.
                builder.Services.AddHostedService<Service>();
                // Session state needs the matching UseSession call in the pipeline below, where it
                // sits before routing.
                builder.Services.AddSession();
                // The scheme name "Cookies" must match the one Logout passes to SignOutAsync.
                // Requests that are not authenticated or not allowed are sent to the /Login page.
                builder.Services.AddAuthentication("Cookies").AddCookie(options => 
                {
                    // The inactivity timeout is given in minutes as text and defaults to "60" when
                    // the key is missing.
                    var expireTime = builder.Configuration.GetValue<string>("ExpireTimeSpan") ?? "60";
                    try
                    {
                        _logger?.Info($"Время бездействия сессии установлено на '{expireTime}' мин.");
                        options.LoginPath = new PathString("/Login");
                        options.AccessDeniedPath = new PathString("/Login");
                        int time;
                        // Accepts 1 to 43199 minutes. For example, "90" gives 1 h 30 min, while
                        // "0", "abc" or "50000" fall back to 60 minutes.
                        if (int.TryParse(expireTime, out time) && time < 43200 && time > 0)
                        {
                            options.ExpireTimeSpan = new TimeSpan(0, time, 0);
                        }
                        else
                        {
                            options.ExpireTimeSpan = new TimeSpan(0, 60, 0);
                        }
                    }
                    catch (Exception e)
                    {
                        // Parsing errors do not stop startup: the cookie timeout falls back to 60
                        // minutes.
                        _logger?.Error("Ошибка обработки времени сессии\n" + e.ToString());
                        options.ExpireTimeSpan = new TimeSpan(0, 60, 0);
                        _logger?.Info("Время бездействия сессии установлено по умолчанию на 60 мин.");
                    }
                });


                //Регистрация сервисов
                builder.Services.AddSingleton<ServiceSettings>(factory =>
                {
                    // This factory runs lazily, on first resolution, and receives the container's
                    // logger factory. The instance is separate from the temporary ServiceSettings
                    // built in CheckNewInstallation, which gets no logger.
                    var logger = factory.GetService<ILoggerFactory>();
                    var st = new ServiceSettings(usedConfigFile, logger);
                    // Copies the hosting environment into the settings object so that settings
                    // code can tell Development from production.
                    st.IsDevelopment = builder.Environment.IsDevelopment();
                    return st;
                });
                // All of these are singletons. Every request handler and the static startup
                // helpers share one instance of each, which keeps in-memory users, repositories
                // and command queues consistent across requests.
                builder.Services.AddSingleton<IMemoryData, MemoryData>();
                builder.Services.AddSingleton<RepoUtilityDriver>();
                builder.Services.AddSingleton<UserManager>();
                builder.Services.AddSingleton<RepositoryManager>();
                builder.Services.AddSingleton<ServiceEventSystem>();
                builder.Services.AddSingleton<UploaFileManager>();

                // Read once here. The ConfigureKestrel callback and the pipeline setup below reuse
                // this captured value.
                useHTTPS = builder.Configuration.GetValue<string>("UseHTTPS") ?? "no";

                _logger?.Info("Использовать HTTPS: " + useHTTPS);

                builder.WebHost.ConfigureKestrel((context, serverOptions) =>
                {
                    IConfigurationSection? kestrelServerConfig = null;
                    // The endpoints and any certificate come from the "KestrelHttps" or
                    // "KestrelHttp" section of the same JSON file. Switching UseHTTPS therefore
                    // selects a whole section rather than changing one port.
                    if (useHTTPS == "yes")
                    {
                        kestrelServerConfig = context.Configuration.GetSection("KestrelHttps");
                        serverOptions.Configure(kestrelServerConfig);
                    }
                    else
                    {
                        kestrelServerConfig = context.Configuration.GetSection("KestrelHttp");
                        serverOptions.Configure(kestrelServerConfig);
                    }
                });

                // Makes Kestrel the server. All of its settings come from the ConfigureKestrel
                // section chosen above.
                builder.WebHost.UseKestrel(options =>
                {
                });

                //Настраиваем обработку CORS запросов
                useCORS = builder.Configuration.GetValue<string>("UseCORS") ?? "no";
                _logger?.Info("Использовать CORS: " + useCORS);
                // The CORS policy exists only when UseCORS is "yes". UseCors in the pipeline and
                // RequireCors on /apiFileLoad check the same flag, so they never name a missing
                // policy.
                if (useCORS == "yes")
                {
                    builder.Services.AddCors(options =>
                    {
                        options.AddPolicy(name: policyName,
                            policy =>
                            {
                                var allowedDomains = builder.Configuration.GetValue<string>("AllowedDomains") ?? "https://*";
                                _logger?.Info($"Разрешенные домены для CORS запросов: '{allowedDomains}'");
                                policy.WithOrigins(allowedDomains)
                                    .AllowAnyHeader()
                                    .AllowAnyMethod();
                            });
                    });
                }
                
                // Generates the OpenAPI document for the minimal-API endpoints, which UseSwagger
                // serves below.
                builder.Services.AddSwaggerGen(options =>
                {
                });


                // Any exception during Build, such as a bad Kestrel section, goes to the outer
                // catch and its backup restore.
                var app = builder.Build();
                App = app;
                // Gives the factory a logger from the container, since it is not itself resolved
                // through DI.
                StorageItemCreatorFactory.Logger = app.Services.GetService<ILogger<StorageItemCreatorFactory>>();


                //// Configure the HTTP request pipeline.
                if (!app.Environment.IsDevelopment())
                {
                    // Outside Development, unhandled errors go to the /Error page. HSTS is added
                    // only when HTTPS is also enabled.
                    app.UseExceptionHandler("/Error");
                    if (useHTTPS == "yes")
                    {
                        app.UseHsts();
                    }
                }

                if (useHTTPS == "yes")
                {
                    // Redirects plain HTTP requests to HTTPS only when the HTTPS endpoint section
                    // is in use.
                    app.UseHttpsRedirection();
                }

                // The middleware order matters. Session runs before routing, CORS sits between
                // routing and authentication so endpoint policies apply, and authentication must
                // come before authorization for the cookie identity to be seen.
                app.UseStaticFiles();
                app.UseSession();
                app.UseRouting();
                if (useCORS == "yes")
                {
                    app.UseCors(policyName);
                }
                app.UseAuthentication();
                app.UseAuthorization();
                app.MapRazorPages();

                // The JSON API endpoints are mapped after the authentication middleware, so
                // HttpContext.User is already filled when GetUserModel checks it.
                AddCustomEndPoints(policyName, useCORS, app);

                // The Swagger UI is served in every environment, not only in Development.
                app.UseSwagger();
                app.UseSwaggerUI(c =>
                {
                    c.SwaggerEndpoint("/swagger/v1/swagger.json", "v1");
                });


                //После запуска 
                app.Lifetime.ApplicationStarted.Register(() => { RegistrSuccsseStart(usedConfigFile, _logger);

                    // Runs after RegistrSuccsseStart inside the ApplicationStarted callback, so
                    // the failure counter is cleared and ServiceSettings is loaded before any
                    // repository is read.
                    ReadAllRepository(_logger);
                });

                _logger?.Info("Run!");
                // Blocks until the host shuts down. An exception thrown from here also reaches the
                // catch below.
                app.Run();
            }
            catch (Exception ex)
            {
                // Reaching this point means startup or the run failed. RestoreFromBackup then
                // tries to put back the last saved settings file for the next start.
                _logger?.Error("Во время запуска произошла ошибка:\n{}", ex);

                try
                {
                    // The static restore works directly on the file path because the DI singleton
                    // may never have been created.
                    ServiceSettings.RestoreFromBackup(usedConfigFile, _logger);
                }
                catch(Exception restoreEx)
                {
                    // A failed restore is only logged, and Main then returns.
                    _logger?.Error($"Востановление из резервной копии не удалось.\n{restoreEx}");
                }
            }
        }

        /// <summary>
        /// Проверка и настройка для первого запуска после установки.
        /// </summary>
        private static void CheckNewInstallation(string file, Logger? logger)
        {
            // Uses a temporary ServiceSettings with no logger to prepare the settings file before
            // the web host reads it. On a first run it applies a backup or writes defaults, then
            // clears the flag and saves. Afterwards it compares the stored failure count with the
            // limit. Every error is only logged, so startup always continues.
            bool isNewInstall = false;
            ServiceSettings? settings = null;
            try
            {
                settings = new ServiceSettings(file, null);
                // The limit from the file replaces the static default before the failure count is
                // compared below.
                MaxFailedCountToResetSetting = settings.MaxFailedCountToResetSetting;

                if (settings.IsNewInstallation)
                {
                    logger?.Info("Первый запуск после установки. Проверяем наличие сохраненных ранее настроек");
                    isNewInstall = true;

                    // When a backup from a previous installation is applied, the defaults branch
                    // is skipped.
                    if (settings.CheckAndApplyBackup())
                    {
                        logger?.Info("Востановлены настройки от предыдущей установки");
                    }
                    else
                    {
                        logger?.Info("Настройки от предыдущей установки не найдены. Используются настроки по умолчанию.");
                        settings.SetDefaultFileSettings("Первый запуск после установки. Настройки от предыдущей установки не найдены.", null, logger);
                    }
                    // Cleared and saved at once so that the next start is not treated as a first
                    // run again.
                    settings.IsNewInstallation = false;
                    settings.Save();
                }
                logger?.Info($"Первый запуск: {(isNewInstall ? "Да" : "Нет")}");

                // With a limit of 3, a stored count of 4 triggers the reset to defaults, while a
                // count of 3 only logs "3/3".
                var failedCount = settings.GetFailedCount();
                if (failedCount > MaxFailedCountToResetSetting)
                {
                    settings.SetDefaultFileSettings("Превышено число неудачных запусков службы. Настройки будут сброшены.", null, logger);
                }
                else
                {
                    logger?.Info($"Предыдущих не успешных запусков: {failedCount}/{MaxFailedCountToResetSetting}");
                }
            }
            catch (Exception ex)
            {
                // The message records how far the check got: whether it saw a first run and
                // whether ServiceSettings could be created.
                logger?.Error($"Ошибка во время проверки на первый запуск. \n" +
                    $"\tПервый запуск: {(isNewInstall ? "Да" : "Нет")}\n" +
                    $"\tServiceSettings: {(settings == null ? "Null" : "Создан успешно")}\n" +
                    $"\tError: {ex}");
            }
        }

        /// <summary>
        /// Регистрация текущего запуска как успешного
        /// </summary>
        private static void RegistrSuccsseStart(string file, Logger? logger)
        {
            // Called only from the ApplicationStarted callback, so reaching it means Kestrel is
            // listening. Resolving the singleton here creates it if no request has done so yet,
            // and publishes it in the static ServiceSettings property.
            logger?.Info("Успешный старт сервера Kestrel");
            ServiceSettings = App.Services.GetService<ServiceSettings>();
            if (ServiceSettings == null)
            {
                logger?.Warn("-- Не удалось инициировать ServiceSettings");
                return;
            }
            // Resets the counter that CheckNewInstallation compares, so only starts that never
            // reach this point count toward a reset.
            ServiceSettings.ClearFailedCount();

            //Генерируем ключ сервиса при первом запуске
            var serviceKey = ServiceSettings.GetExtensionData("ServiceKey");
            if (string.IsNullOrEmpty(serviceKey))
            {
                ServiceSettings.SetExtensionData("ServiceKey", Guid.NewGuid().ToString());
            }
            // Logs only whether the key exists, never its value.
            logger?.Info("ServiceKey: " + (string.IsNullOrEmpty(ServiceSettings.GetExtensionData("ServiceKey")) ? "не задан" : "задан"));

            //Загружаем консоли для рассылки уведомлений
            var data = ServiceSettings.GetExtensionData("Consoles");
            // Without saved data the empty default dictionary is kept.
            if (!string.IsNullOrEmpty(data)) 
            {
                try
                {
                    // A JSON null literal deserializes to null, so an empty dictionary is used in
                    // that case.
                    Consoles = JsonSerializer.Deserialize<Dictionary<string, ConsoleNotify>>(data, RUCommonFunc.Options) ?? new Dictionary<string, ConsoleNotify>();
                    logger?.Info($"Зарегестрировано консолей для отправки уведомлений об обновлениях: {Consoles.Count}");
                }
                catch
                {
                    logger?.Error($"Ошибка при чтении консолей для отправки уведомлений. Список обнулен.");
                    Consoles = new Dictionary<string, ConsoleNotify>();
                }
            }
            //Запишет консоли в файл, в случае если файл повреждён или файла не существует.
            data = JsonSerializer.Serialize(Consoles, RUCommonFunc.Options);
            ServiceSettings.SetExtensionData("Consoles", data);
        }


        /// <summary>
        /// Прочитать все подключенные репозиторий для сбора информации для дальнейшей проверки при предварительной загрузке файлов.
        /// </summary>
        private static void ReadAllRepository(Logger? logger)
        {
            // Queues one ReadRepository command per registered repository under a synthetic
            // "SystemUser" and returns without waiting. A discarded background task follows each
            // command and logs its outcome. A failure while getting services or repositories is
            // logged and does not affect the running server.
            try
            {
                logger?.Info("Получение сервисов ..");
                var repoDriver = App.Services.GetService<RepoUtilityDriver>();
                var memoryData = App.Services.GetService<IMemoryData>();
                var userModel = new UserModel { Login = "SystemUser" };

                logger?.Info("Получение подключенных репозиториев ..");
                // The repositories are listed for the synthetic user's ID, so this user sees what
                // GetRepositories would return for that ID.
                var repos = memoryData.GetRepositories(userModel.ID);
                logger?.Info($"Зарегистрировано {repos.Count} репозиториев");

                logger?.Info($"Создание команд на чтение подключенных репозиториев ..");
                foreach (var repo in repos)
                {
                    var cmd = new ReadRepository(repo, userModel);
                    // CommandExecution returns the command id at once. The command itself runs
                    // inside the driver.
                    var id = repoDriver.CommandExecution(cmd);
                    // Deliberately not awaited: each repository is reported on its own as soon as
                    // its command finishes or the 900-unit wait ends.
                    _ = Task.Run(async () =>
                   {
                       await repoDriver.Wait(id, 900);
                       var command = repoDriver.GetCommandById(id);
                       // The repository is fetched again after the read so that the logged read
                       // and write flags reflect the updated data.
                       var reloadRepo = memoryData.GetRepository(repo.Id, userModel.ID);
                       // An empty ResultMessage is logged as success. Otherwise the command's
                       // message is logged.
                       logger?.Info($"Репозиторий '{repo.Name}' - {(string.IsNullOrEmpty(command.ResultMessage) ? "Успешно!" : command.ResultMessage)}; Read/Write: ({reloadRepo?.IsCanRead}/{reloadRepo?.IsCanWrite})");
                   });
                }
            }
            catch (Exception ex)
            {
                logger?.Error($"Ошибка при попытке произвести предварительное чтение репозиториев.\n{ex}");
            }
        }

        /// <summary>
        /// Добавить кастомные конечные точки
        /// </summary>
        private static void AddCustomEndPoints(string policyName, string useCors, WebApplication app)
        {
            // Minimal-API parameters are bound by type: HttpContext and registered services are
            // injected, and simple types such as repoId or path come from the query string. Only
            // login and file upload are POST. Every other endpoint is GET, including those that
            // change data.
            app.MapPost("/apiLogin", LoginPost);
            app.MapGet("/apiLogout", Logout);
            app.MapGet("/apiGetCommandState", GetCommandState);
            app.MapGet("/apiUpdateRepoInfo", UpdateRepoInfo);
            if (useCors == "yes")
            {
                // With CORS enabled, only the upload endpoint carries the named policy. The other
                // endpoints get no endpoint-specific CORS policy.
                app.MapPost("/apiFileLoad", FileLoad).RequireCors(policyName);
            }
            else
            {
                app.MapPost("/apiFileLoad", FileLoad);
            }
            app.MapGet("/apiFileRemove", FileRemove);
            app.MapGet("/apiWhiteCommand", WhiteCommand);
            app.MapGet("/apiGetRepositories", GetRepositories);
            app.MapGet("/apiGetFilesInRepository", GetFilesFromRepository);
            app.MapGet("/apiGetAllFilesInRepository", GetAllFilesFromRepository);
            app.MapGet("/apiGetSingleFile", GetFile);
            app.MapGet("/apiMoveToFromArchiv", MoveToFromArchiv);
            app.MapGet("/apiExists", UtilityExists);
            app.MapGet("/apiRenamePackage", RenamePackage);
            app.MapGet("/apiUpdateAllJSON", UpdateAllJSON);
            app.MapGet("/apiRestart", Restart);
            app.MapGet("/apiGetLastCommandID", GetLastCommandID);
            app.MapGet("/apiGetCommandsHistory", GetCommandsHistory);
            app.MapGet("/apiGetNextCommand", GetNextCommand);
            app.MapGet("/apiSetAutoUpdate", SetAutoUpdate);
            app.MapGet("/apiWaitEvent", WaitEvent);
        }

        /// <summary>
        /// Follows the common command pattern: 401 without a signed-in user, and 400 when the
        /// repository is not visible to that user. Otherwise it queues the command and returns its
        /// id, name and description without waiting. The client follows the id through
        /// /apiWhiteCommand or /apiGetCommandState.
        /// </summary>
        private static IResult SetAutoUpdate(HttpContext httpContext, IMemoryData memoryData, RepoUtilityDriver repoUtilityDriver, ILogger<Program> logger, int repoId, string path, bool value)
        {
            var userModel = GetUserModel(httpContext, memoryData);
            if (userModel == null) { return Results.Unauthorized(); }
            var repo = memoryData.GetRepository(repoId, userModel.ID);
            if (repo == null) { return Results.BadRequest(); }

            var result = new Result();
            var command = new SetAutoUpdate(repo, userModel, path, value);
            var commandId = repoUtilityDriver.CommandExecution(command);
            result.CommandId = commandId;
            result.CommandName = command.GetType().Name;
            result.CommandDescription = command.CommandDescription;

            return Results.Json(result);
        }

        /// <summary>
        /// Long poll: waits up to 900 units for the named event from ServiceEventSystem. The event
        /// name is returned in CommandDescription so the client knows which event fired.
        /// </summary>
        private static async Task<IResult> WaitEvent(HttpContext httpContext, IMemoryData memoryData, ServiceEventSystem eventSystem, ILogger<Program> logger, string eventName)
        {
            var userModel = GetUserModel(httpContext, memoryData);
            if (userModel == null) { return Results.Unauthorized(); }

            var result = new Result();
            var e = await eventSystem.WaitEvent(eventName, 900);

            result.CommandDescription = e.EventName;

            return Results.Json(result);
        }

        /// <summary>
        /// Passes a filter to the driver and maps each returned command into a Result. When the
        /// driver reports the call as not completed, an empty JSON array is returned.
        /// </summary>
        private static async Task<IResult> GetNextCommand(HttpContext httpContext, IMemoryData memoryData, RepoUtilityDriver repoUtilityDriver, ILogger<Program> logger, string commandID)
        {
            var userModel = GetUserModel(httpContext, memoryData);
            if (userModel == null) { return Results.Unauthorized(); }

            var result = new List<Result>();

            // Since && binds tighter than ||, the filter reads (selected repository AND (top-level
            // OR (failed AND not IsBreak))) OR RepositoryID == 0. For example, a failed non-break
            // sub-command of the selected repository passes, and so does any command with
            // repository 0, whatever repository is selected.
            var result1 = await repoUtilityDriver.GetNextCommand(commandID, com => 
            (com.RepositoryID == userModel.SelectedRepositoryID) && ((com.IsSubCommand == false) || (com.CommandState == CommandState.Error && com.CommandResult.IsBreak == false)) || com.RepositoryID == 0);
            if (result1.IsComplited)
            {
                foreach (var command in result1.Commands)
                {
                    var r = new Result();
                    r.CommandName = command.ToString() ?? "Не определено";
                    r.CommandDescription = $"[{command.User?.Name}] \n\t{command.CommandDescription}";
                    r.CommandId = command.CommandId;
                    // The filter tests CommandState, but the reported flags and state come from
                    // ChildCommandState. A parent's state in the response therefore follows what
                    // the driver tracks for its children.
                    r.IsError = command.ChildCommandState == CommandState.Error;
                    r.IsCompleted = command.ChildCommandState == CommandState.Complite;
                    r.CommandState = command.ChildCommandState;
                    r.IsSubCommand = command.IsSubCommand;
                    r.ErrorCode = command.CommandResult.ErrorCode;
                    // The date is formatted with the server's culture settings, so its text format
                    // depends on the host.
                    r.Date = command.CreateTime.ToString();
                    r.ExtensionData = command.ExtensionData;
                    result.Add(r);
                }
            }

            return Results.Json(result);
        }

        /// <summary>
        /// Applies the same filter and field mapping as GetNextCommand to the driver's full
        /// history. If either copy changes, the other needs the same change to keep the two lists
        /// consistent.
        /// </summary>
        private static async Task<IResult> GetCommandsHistory(HttpContext httpContext, IMemoryData memoryData, RepoUtilityDriver repoUtilityDriver, ILogger<Program> logger)
        {
            var userModel = GetUserModel(httpContext, memoryData);
            if (userModel == null) { return Results.Unauthorized(); }

            var result = new List<Result>();

            var cmds = repoUtilityDriver.GetCommandsHistory();
            foreach (var command in cmds)
            {
                if ((command.RepositoryID == userModel.SelectedRepositoryID) && ((command.IsSubCommand == false) || (command.CommandState == CommandState.Error && command.CommandResult.IsBreak == false)) || command.RepositoryID == 0)
                {
                    var r = new Result();
                    r.CommandName = command.ToString() ?? "Не определено";
                    r.CommandDescription = $"[{command.User?.Name}] \n\t{command.CommandDescription}";
                    r.CommandId = command.CommandId;
                    r.IsError = command.ChildCommandState == CommandState.Error;
                    r.IsCompleted = command.ChildCommandState == CommandState.Complite;
                    r.CommandState = command.ChildCommandState;
                    r.IsSubCommand= command.IsSubCommand;
                    r.ErrorCode = command.CommandResult.ErrorCode;
                    r.Date = command.CreateTime.ToString();
                    r.ExtensionData = command.ExtensionData;
                    result.Add(r);
                }
            }

            return Results.Json(result);
        }

        /// <summary>
        /// Schedules the service restart 5000 ms ahead and answers at once, so the client receives
        /// the message before the process goes down. The message divides by 1000 and shows 5
        /// seconds.
        /// </summary>
        private static IResult Restart(HttpContext httpContext, IMemoryData memoryData, ILogger<Program> logger)
        {
            var userModel = GetUserModel(httpContext, memoryData);
            if (userModel == null) { return Results.Unauthorized(); }
            var result = new Result();
            logger?.LogInformation("Пользователь {} запросил перезагрузку службы.", userModel.ToString());
            int timeMs = 5000;
            RUCommonFunc.RestartService(timeMs);

            result.IsCompleted = true;
            result.CommandDescription = $"Служба будет перезапущена в течении {timeMs/1000} секунд...";
            return Results.Json(result);
        }

        /// <summary>
        /// Reports the latest command of the calling user. An empty id means the user has no
        /// commands yet: the answer is marked completed with no error. An id the driver no longer
        /// knows gives NotFound with the "(2)" marker.
        /// </summary>
        private static IResult GetLastCommandID(HttpContext httpContext, IMemoryData memoryData, RepoUtilityDriver repoUtilityDriver, ILogger<Program> logger)
        {
            var userModel = GetUserModel(httpContext, memoryData);
            if (userModel == null) { return Results.Unauthorized(); }

            var result = new Result();
            var id = repoUtilityDriver.GetLastUserCommandID(userModel);
            if (string.IsNullOrEmpty(id))
            {
                result.CommandName = "Пользователь еще выполнял комманд";
                result.IsCompleted = true;
                result.IsError = false;
                return Results.Json(result);
            }
            var command = repoUtilityDriver.GetCommandById(id);
            if (command == null)
            {
                result.ErrorMsg = "Команда не найдена. (2)";
                result.IsError = true;
                result.ErrorCode = ResultErrorCode.NotFound;
                return Results.Json(result);
            }

            result.ErrorMsg = command.ResultMessage ?? "";
            // Unlike the history endpoints, the state here comes from the command's own
            // CommandState, not ChildCommandState.
            result.IsCompleted = command.CommandState == CommandState.Complite;
            result.IsError= command.CommandState == CommandState.Error;
            result.ErrorCode = command.CommandResult.ErrorCode;
            result.CommandId = id;
            result.CommandName = command.ToString() ?? "Не определено";
            result.CommandDescription = command.CommandDescription;
            return Results.Json(result);
        }

        /// <summary>
        /// Queues a rebuild of every json descriptor under the repository root, with
        /// IsCreateServiceFile set and its own cancellation source, and then a ReadRepository. The
        /// returned CommandId belongs to the follow-up read, not to the rebuild.
        /// </summary>
        private static IResult UpdateAllJSON(HttpContext httpContext, IMemoryData memoryData, RepoUtilityDriver repoUtilityDriver, ILogger<Program> logger, int repoId)
        {
            var userModel = GetUserModel(httpContext, memoryData);
            if (userModel == null) { return Results.Unauthorized(); }
            var result = new Result();

            var repo = memoryData.GetRepository(repoId, userModel.ID);
            if (repo == null) { return Results.BadRequest(); }
            logger?.LogInformation("Пользователь {} запустил пересоздание всех json-описателей.", userModel.ToString());
            var command = new UpdateJsonInDirectory(repo, userModel, repo.Path, true)
            {
                IsCreateServiceFile = true,
                CancellationTokenSource = new CancellationTokenSource()
            };
            var command1 = new ReadRepository(repo, userModel)
            {
                CommandDescription = "Процесс обновления json-описателей"
            };

            var id = repoUtilityDriver.CommandExecution(command);
            var id1 = repoUtilityDriver.CommandExecution(command1);

            result.CommandId = id1;
            result.CommandDescription = "Пересоздать все json-описатели в репозитории";
            result.CommandName = command.GetType().Name;

            return Results.Json(result);
        }

        /// <summary>
        /// Needs no sign-in. Without consolePath it only answers "Ok" as a liveness check. With
        /// consolePath it registers that console for update notifications and returns the service
        /// key. It answers "KeyError" while the key is unavailable, for example before
        /// RegistrSuccsseStart has loaded ServiceSettings.
        /// </summary>
        private static IResult UtilityExists(HttpContext httpContext, IMemoryData memoryData, ILogger<Program> logger, string consolePath = "")
        {
            logger?.LogInformation($"Запрос на существование службы. {httpContext.Connection.RemoteIpAddress}, msg: '{consolePath}'");
            if (!string.IsNullOrEmpty(consolePath))
            {
                var key = string.Empty;
                key = ServiceSettings?.GetExtensionData("ServiceKey") ?? string.Empty;
                if (string.IsNullOrEmpty(key))
                {
                    return Results.Ok("KeyError");
                }
                // A console that is already known is not added again and its LastResponse is not
                // touched. Only a new path is saved to the settings file.
                if (!Consoles.ContainsKey(consolePath))
                {
                    Consoles.Add(consolePath, new ConsoleNotify { LastResponse = DateTime.Now });
                    SaveConsolesList(logger);
                    logger?.LogInformation("Консоль " + consolePath + " добавлена в список рассылки.");
                }
                return Results.Ok(key);
            }

            return Results.Ok("Ok");
        }


        /// <summary>Сохранить измененные консоли в файл.</summary>
        public static void SaveConsolesList(Microsoft.Extensions.Logging.ILogger? logger=null)
        {
            // Serializes under the lock so that no concurrent change to the console list ends up
            // half-written. If ServiceSettings is not loaded yet, nothing is persisted.
            lock (_locker)
            {
                var data = JsonSerializer.Serialize(Consoles, RUCommonFunc.Options);
                var file = ServiceSettings;
                if (file == null) 
                { 
                    return; 
                }
                file.SetExtensionData("Consoles", data);
            }
        }

        /// <summary>
        /// Отметить ошибку при отправки уведомления консоли
        /// </summary>
        /// <param name="console"></param>
        /// <param name="item"></param>
        public static void ConsolesError(string console, StorageItem item)
        {
            // Records a failed notification for a known console. The item is removed and added
            // again, so the list holds no duplicate and the item moves to the end. If the
            // console's last successful response is older than 24 hours, its list is cleared and
            // the console is dropped. Unknown consoles are ignored, and nothing is written to the
            // settings file here.
            lock (_locker)
            {
                if (Consoles.ContainsKey(console))
                {
                    if (Consoles[console].NotifyList.Contains(item))
                    {
                        Consoles[console].NotifyList.Remove(item);
                    }
                    Consoles[console].NotifyList.Add(item);

                    // For example, with LastResponse 25 hours ago the console is removed. At 23
                    // hours it stays and keeps collecting pending items.
                    if (DateTime.Now.Subtract(Consoles[console].LastResponse) > RemoveConsolePeriod)
                    {
                        Consoles[console].NotifyList.Clear();
                        Consoles.Remove(console);
                        App.Logger?.LogInformation($"Консоль {console} не ответила ни на одно уведомление в течении {RemoveConsolePeriod.TotalHours} часов, и была удалено из списка рассылки уведомлений.");
                    }
                }
            }
        }

        /// <summary>
        /// Called after a successful answer from a console. It restarts the 24-hour window that
        /// ConsolesError checks, leaving NotifyList untouched. Unknown consoles are ignored.
        /// </summary>
        public static void ConsolesErrorReset(string console)
        {
            lock (_locker)
            {
                if (Consoles.ContainsKey(console))
                {
                    Consoles[console].LastResponse = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Получить список адресов подключенных консолей.
        /// </summary>
        public static List<string> GetConsoles()
        {
            // Returns a copy of the keys taken under the lock, so callers can iterate it while
            // consoles are added or removed.
            var res = new List<string>();
            lock (_locker)
            {
                res = Consoles.Keys.ToList();
            };
            return res;
        }

        /// <summary>
        /// The path names a file inside the package. The command renames the package that contains
        /// it to newName.
        /// </summary>
        private static IResult RenamePackage(HttpContext httpContext, IMemoryData memoryData, RepoUtilityDriver repoUtilityDriver, ILogger<Program> logger, int repoId, string path, string newName)
        {
            var userModel = GetUserModel(httpContext, memoryData);
            if (userModel == null) { return Results.Unauthorized(); }
            var result = new Result();

            var repo = memoryData.GetRepository(repoId, userModel.ID);
            if (repo == null) { return Results.BadRequest(); }
            logger?.LogInformation($"Пользователь {userModel.ToString()} запросил переименование пакета в который входит файл: '{path}'.");
            var command = new RenamePackage(repo, userModel, path, newName);

            var cmdId = repoUtilityDriver.CommandExecution(command);
            result.CommandId = cmdId;
            result.CommandName = command.GetType().Name;
            result.CommandDescription = command.CommandDescription;

            return Results.Json(result);
        }

        /// <summary>
        /// The inArchiv flag picks the direction: true queues MovePackageToArchive and false queues
        /// MovePackageFromArchive.
        /// </summary>
        private static IResult MoveToFromArchiv(HttpContext httpContext, IMemoryData memoryData, RepoUtilityDriver repoUtilityDriver, ILogger<Program> logger, int repoId, string path, bool inArchiv)
        {
            var userModel = GetUserModel(httpContext, memoryData);
            if (userModel == null) { return Results.Unauthorized(); }
            var result = new Result();

            var repo = memoryData.GetRepository(repoId, userModel.ID);
            if (repo == null) { return Results.BadRequest(); }
            logger?.LogInformation($"Пользователь {userModel.ToString()} запросил перенос {path} {(inArchiv ? "в архив" : "из архива")}.");

            IRepositoryCommand? command = null;
            if (inArchiv)
            {
                command = new MovePackageToArchive(repo, userModel, path);
            }
            else
            {
                command = new MovePackageFromArchive(repo, userModel, path);
            }

            string cmdId = string.Empty;
            if (command != null) 
            { 
                cmdId = repoUtilityDriver.CommandExecution(command);
                result.CommandId = cmdId;
                result.CommandName = command.GetType().Name;
                result.CommandDescription = command.CommandDescription;
            }

            return Results.Json(result);
        }

        /// <summary>
        /// Works without sign-in: an anonymous user is labelled with the caller's IP address and
        /// still needs a repository visible to its ID. The method waits up to 900 units for the
        /// command. On Complite it returns the IResult the command built, a single file or a zipped
        /// package, or 400 if that is null. Any other state, including an unfinished wait, gives
        /// 400 with the command's message.
        /// </summary>
        private static async Task<IResult> GetFile(HttpContext httpContext, RepoUtilityDriver repoUtilityDriver, IMemoryData memoryData, ILogger<Program> logger, int repoId, string path, bool isPackage)
        {
            var userModel = GetUserModel(httpContext, memoryData);
            //если авторизация отключена
            if (userModel == null)
            {
                userModel = new UserModel { Login = $"NoNameUser ({httpContext.Connection.RemoteIpAddress})" };
            }

            var repo = memoryData.GetRepository(repoId, userModel.ID);
            if (repo == null) { return Results.BadRequest(); }
            logger?.LogInformation($"Пользователь {userModel.ToString()} запросил скачивание файла '{path}'");
            IRepositoryCommand? command;
            if (isPackage)
            {
                command = new GetZipPackageFile(repo, userModel, path);
            }
            else
            {
                command = new GetFile(repo, userModel, path);
            }
            var res = repoUtilityDriver.CommandExecution(command);
            Result result = new Result();
            await repoUtilityDriver.Wait(res, 900);

            if (command.CommandState == CommandState.Complite)
            {
                logger?.LogInformation($"Пользователь {userModel.ToString()} начал скачивание файла '{path}'");
                if (command is GetFile getCommand)
                {
                    return getCommand.Result ?? Results.BadRequest();
                }
                if ( command is GetZipPackageFile getZipCommand)
                {
                    return getZipCommand.Result ?? Results.BadRequest();
                }
                
            }
            result.ErrorMsg = command.ResultMessage ?? "";
            result.IsError = true;
            return Results.BadRequest(result);
        }

        /// <summary>
        /// Runs the synchronous GetItems call on a thread-pool thread so the request thread is not
        /// blocked. The tag selects which list of the repository is read.
        /// </summary>
        private static async Task<List<StorageItem>> GetFilesFromRepo(RepositoryModel repository, StorageListTags tag, ILogger<Program> logger)
        {
            List<StorageItem> result = new List<StorageItem>();
            await Task.Run(() =>
            {
                result = repository.GetItems(tag);
            });
            return result;
        }

        /// <summary>
        /// Works without sign-in. It joins the items of every StorageListTags value, one await
        /// after another, in the enum's declaration order. A missing repository gives 400 with a
        /// text message.
        /// </summary>
        private static async Task<IResult> GetAllFilesFromRepository(HttpContext httpContext, IMemoryData memoryData, ILogger<Program> logger, int repoId)
        {
            var userModel = GetUserModel(httpContext, memoryData);
            if (userModel == null) userModel = new UserModel { Login = $"NoNameUser ({httpContext.Connection.RemoteIpAddress})" };

            var result = new List<StorageItem>();
            var isError = false;
            var errMess = string.Empty;

            var repo = memoryData.GetRepository(repoId, userModel.ID);
            logger?.LogInformation($"Пользователь {userModel.ToString()} запросил список файлов из репозитория '{repo?.Path}'.");
            if (repo == null)
            {
                isError= true;
                errMess = "Репозиторий не найден.\n";
            }
            else 
            {
                foreach (StorageListTags tag in Enum.GetValues(typeof(StorageListTags)))
                {
                    var items = await GetFilesFromRepo(repo, tag, logger);
                    result.AddRange(items);
                }
            }

            if (isError)
            {
                return Results.BadRequest(errMess);
            }

            return Results.Json(result);
        }

        /// <summary>
        /// The tag is matched to a member name with Enum.TryParse, case-sensitively, and numeric
        /// text also parses. The repository check comes first, so GetFilesFromRepo is never called
        /// with a null repository. All errors go out as a single 400 with the collected message
        /// text.
        /// </summary>
        private static async Task<IResult> GetFilesFromRepository(HttpContext httpContext, IMemoryData memoryData, ILogger<Program> logger, int repoId, string tag)
        {
            var userModel = GetUserModel(httpContext, memoryData);
            if (userModel == null) userModel = new UserModel { Login = $"NoNameUser ({httpContext.Connection.RemoteIpAddress})" };

            var result = new List<StorageItem>();
            var isError = false;
            var errMess = string.Empty;

            var repo = memoryData.GetRepository(repoId, userModel.ID);
            logger?.LogInformation($"Пользователь {userModel.ToString()} запросил список файлов из репозитория '{repo?.Path}' с тегом '{tag}'.");
            if (repo == null) 
            {
                isError = true;
                errMess = "Репозиторий не найден.\n";
            }

            if (Enum.TryParse(tag, out StorageListTags repoTag) && !isError)
            {
                var res = await GetFilesFromRepo(repo, repoTag, logger);
                result = res;
            }
            else
            {
                isError = true;
                errMess += "Не корректный тег.";
            }

            if (isError)
            {
                return Results.BadRequest(errMess);
            }
            return Results.Json(result);
        }

        /// <summary>
        /// Works without sign-in. It returns only the name, id, availability and loading flag of
        /// each repository visible to the caller's ID, never the full model.
        /// </summary>
        private static async Task<IResult> GetRepositories(HttpContext httpContext, IMemoryData memoryData, ILogger<Program> logger)
        {
            var userModel = GetUserModel(httpContext, memoryData);
            if (userModel == null) userModel = new UserModel { Login = $"NoNameUser ({httpContext.Connection.RemoteIpAddress})" };

            logger?.LogInformation("Пользователь " + userModel.ToString() + " запросил список репозиториев.");
            var result = new List<object>();

            await Task.Run(() =>
            {
                var repos = memoryData.GetRepositories(userModel.ID);
                foreach (var repo in repos)
                {
                    result.Add(new { repo.Name, repo.Id, repo.IsAvailable, repo.IsLoadingData });
                }
            });
            logger?.LogInformation($"Отправлено {result.Count} репозиториев");
            return Results.Json(result);
        }

        /// <summary>
        /// Reads the login and password form fields and hands them to Authenticate, which signs the
        /// user in. A rejected login returns 400 with LastAuthenticateError. Any exception returns
        /// a JSON Result with a generic message rather than an error status. The password is never
        /// logged.
        /// </summary>
        private static async Task<IResult> LoginPost(HttpContext httpContext, IMemoryData memoryData, ILogger<Program> logger)
        {
            Result result = new Result();
            try
            {
                var userData = await httpContext.Request.ReadFormAsync();
                string login = userData["login"].ToString() ?? string.Empty;
                string password = userData["password"].ToString() ?? string.Empty;
                logger?.LogInformation("Пользователь " + login + " пытается войти..");

                if (await Authenticate(httpContext, memoryData, login, password))
                {
                    logger?.LogInformation("Пользователь " + login + " авторизован.");
                    return Results.Ok("Hello " + login);
                }
                logger?.LogInformation("Вход пользователя " + login + " отклонен.");
                return Results.BadRequest(LastAuthenticateError);
            }
            catch (Exception ex)
            {
                result.IsError = true;
                result.ErrorMsg = "Что-то пошло не так.";
                logger?.LogError("Ошибка при логине пользователя. \n{}", ex);
                return Results.Json(result);
            }
        }

        /// <summary>
        /// Ends the cookie sign-in and then updates the in-memory user. With isClosePage the user
        /// only gets a page-closed mark. Otherwise the user's authorization data is removed.
        /// </summary>
        private static async Task<IResult> Logout(HttpContext httpContext, IMemoryData memoryData, ILogger<Program> logger, bool isClosePage = false)
        {
            await httpContext.SignOutAsync("Cookies");
            //Если пользователь закрыл вкладку,то устновить метку отключения.
            var userID = RUCommonFunc.GetUserID(httpContext);
            if (isClosePage)
            {
                memoryData.UserClosedPage(userID);
            }
            else
            {//Иначе Удаление данных об авторизации.
                memoryData.RemoveUserBySessionID(userID);
            }
            return Results.Ok("Goodbay!");
        }

        /// <summary>
        /// Returns the name of the command's state as a JSON string, not a Result object.
        /// </summary>
        private static IResult GetCommandState(HttpContext httpContext, RepoUtilityDriver repoUtilityDriver, IMemoryData memoryData, ILogger<Program> logger, string id)
        {
            var userModel = GetUserModel(httpContext, memoryData);
            if (userModel == null) { return Results.Unauthorized(); }

            var result = repoUtilityDriver.GetCommandStateById(id).ToString();
            return Results.Json(result);
        }

        /// <summary>
        /// Загружает данные о репозиториях и помещает их в хранилище.
        /// </summary>
        /// <returns></returns>
        private static IResult UpdateRepoInfo(HttpContext httpContext, RepoUtilityDriver repoUtilityDriver, IMemoryData memoryData, ILogger<Program> logger, int id)
        {
            var userModel = GetUserModel(httpContext, memoryData);
            if (userModel == null) { return Results.Unauthorized(); }

            var repo = memoryData.GetRepository(id, userModel.ID);
            if (repo == null) { return Results.BadRequest(); }
            logger?.LogInformation($"Пользователь {userModel.ToString()} запросил обновление данных для репозитория '{repo.Path}'.");

            IRepositoryCommand command = new ReadRepository(repo);
            var res = repoUtilityDriver.CommandExecution(command);

            return Results.Json(res);
        }

        /// <summary>
        /// Handles every step of the upload protocol in one endpoint. Marker file names steer the
        /// flow: initUpload.fl starts a session, other files are buffered as AddFileInRepository
        /// sub-commands, finishUpload.fl runs the buffer, and breackUpload.fl cancels. Work
        /// continues only when UploadFileManager reports the received file as completed. Otherwise
        /// its Result is returned as it is.
        /// </summary>
        private static async Task<IResult> FileLoad(HttpContext httpContext, UploaFileManager fileManager, IMemoryData memoryData, RepoUtilityDriver repoUtilityDriver, ILogger<Program> logger, string dfilename = "")
        {
            var userModel = GetUserModel(httpContext, memoryData);
            if (userModel == null) { return Results.Unauthorized(); }
            var result = new Result();

            IFormCollection data;

            try
            {
                // A form that cannot be read returns an UploadError result instead of throwing.
                data = await httpContext.Request.ReadFormAsync();
            }
            catch
            {
                logger?.LogWarning("Не удалось получить данные из формы при загрузке файла. " + dfilename);
                result.IsError = true;
                result.ErrorCode = ResultErrorCode.UploadError;
                return Results.Json(result);
            }


            var fileKey = data.Keys;
            var file = data.Files.FirstOrDefault();

            result = fileManager.UploadFile(data, userModel, out FileInfo? ul);

            if (result.IsCompleted)
            {
                // Missing form fields become empty strings, so the fallbacks only matter for
                // values that were never sent.
                var isPackage = (data["isPackage"].ToString()) ?? "false";
                var isCheck = (data["isCheck"].ToString()) ?? "false";
                var parent = (data["parent"].ToString()) ?? string.Empty;
                var webPath = (data["webPath"].ToString()) ?? string.Empty;
                var packageName = (data["packageName"].ToString()) ?? string.Empty;
                var description = (data["description"].ToString()) ?? string.Empty;
                // The repository id is parsed with int.Parse, so it must be present as an integer.
                var repoId = int.Parse(data["repoId"].ToString());

                bool isp = false;
                bool isc = false;
                // TryParse accepts "true" or "false" in any letter case. Anything else, including
                // an empty field, leaves the flag false.
                Boolean.TryParse(isPackage, out isp);
                Boolean.TryParse(isCheck, out isc);

                // Keeps only the folder part of the client path, so "docs/v1/a.pdf" becomes the
                // docs/v1 folder.
                webPath = Path.GetDirectoryName(webPath) ?? string.Empty;

                var repo = memoryData.GetRepository(repoId, userModel.ID);
                if (repo != null)
                {
                    if (ul != null)
                    {
                        // The breackUpload.fl marker also passes this check and is buffered as a
                        // file command. The break branch below then discards it with
                        // ClearUserBuffer.
                        if (ul.Name != "finishUpload.fl" && ul.Name != "initUpload.fl")
                        {
                            var filedata = new FileData()
                            {
                                fileName = ul.Name,
                                packageName = packageName,
                                parentPath = parent,
                                webPath = webPath,
                                description = description,
                                isPackage = isp,
                                isCheck = isc
                            };

                            var command = new AddFileInRepository(repo, userModel, ul, filedata)
                            {
                                IsSubCommand = true
                            };

                            //Если есть признак пакетной загрузки только тогда мы будем использовать токены отмены.
                            if (isp)
                            {
                                // In package mode every file shares the user's upload cancellation
                                // source, so one cancellation stops the whole package. A
                                // single-file upload gets its own source instead.
                                command.CancellationTokenSource = userModel.UploadCancellationTokenSource;
                                // Commands are only buffered here. Nothing reaches the repository
                                // until the finish marker runs the buffer.
                                result.CommandId = repoUtilityDriver.AddCommandInBuffer(userModel, command, true);
                            }
                            else
                            {
                                command.CancellationTokenSource = new CancellationTokenSource();
                                result.CommandId = repoUtilityDriver.AddCommandInBuffer(userModel, command);
                            }

                            result.CommandName = command.GetType().Name;
                            result.CommandDescription = command.CommandDescription + ": " + command.FileName;
                        }
                        if (ul.Name == "finishUpload.fl")
                        {
                            // The marker file is deleted first so it never becomes part of the
                            // repository contents.
                            ul.Delete();

                            // For a package, one failed file cancels the whole package: the buffer
                            // and the temporary folder are cleared and nothing is added.
                            if (fileManager.HasUploadError(userModel) && isp)
                            {
                                logger?.LogWarning("Один или несколько файлов из пакета были загружены с ошибками. Пакет в репозиторий не добавлен!");
                                repoUtilityDriver.ClearUserBuffer(userModel);
                                fileManager.ClearTempDirectory(userModel);

                                result.IsError = true;
                                result.IsCompleted = true;
                                result.ErrorMsg = "Один или несколько файлов из пакета были загружены с ошибками. Пакет в репозиторий не добавлен!";
                                result.ErrorCode = ResultErrorCode.UploadError;
                                return Results.Json(result);
                            }

                            var command = new FinishUlpoad(repo, userModel);

                            if (isp)
                            {
                                command.PackageName = packageName;
                                // In package mode a service file is generated next to the uploaded
                                // files and buffered as another sub-command sharing the package's
                                // cancellation source.
                                var res = RUCommonFunc.CreateServiceFile(Path.GetDirectoryName(ul.FullName), packageName);
                                if (res.isCreate)
                                {
                                    var sub = new AddFileInRepository(repo, userModel, res.file, res.fileData)
                                    {
                                        CancellationTokenSource = userModel.UploadCancellationTokenSource, 
                                        IsSubCommand = true
                                    };
                                    repoUtilityDriver.AddCommandInBuffer(userModel, sub, isp);
                                }
                            }

                            //Обработчик завершения одиночной команды
                            command.ExecuteCallback = (object? sender, EventArgs args) =>
                            {
                                fileManager.ClearTempDirectory(userModel);
                                logger?.LogInformation("Временная папке загрузки пользователя " + userModel + " очищена.");
                            };
                            // The finish command is buffered last, after the file commands and the
                            // optional service file.
                            repoUtilityDriver.AddCommandInBuffer(userModel, command, isp);

                            var count = -1;
                            //Перед запуском финишной комманды, удаляем файлы, которые не полностью загружени по какой либо причине (отвалился клиент например).
                            fileManager.RemoveNotFullFiles(userModel);
                            // The last id from BufferExecution becomes the returned CommandId.
                            // Starting the count at -1 leaves out one id: for example, 4 ids give
                            // a logged count of 3.
                            foreach (var id in repoUtilityDriver.BufferExecution(userModel))
                            {
                                count++;
                                result.CommandId = id;
                            }

                            logger?.LogInformation($"Пользователь {userModel.ToString()} загружает файл(ы) ({count} шт.) в репозиторий '{repo.Path}'.");
                            
                            if (isp)
                            {
                                logger?.LogInformation("Имя пакета: " + packageName);
                            }

                            // Reported as not completed because the buffered commands are still
                            // running. The client then follows CommandId.
                            result.IsCompleted = false;
                            result.CommandDescription = "Добавление файлов в репозиторий";
                            return Results.Json(result);
                        }
                        if (ul.Name == "breackUpload.fl")
                        {
                            // Cancels the session: the marker is deleted, the buffer and the
                            // temporary folder are emptied, and a BreackUpload command records the
                            // break.
                            ul.Delete();
                            logger?.LogInformation("Загрузка файлов прервана. Пользователь " + userModel);
                            var command = new BreackUpload(repo, userModel, packageName);

                            repoUtilityDriver.ClearUserBuffer(userModel);
                            fileManager.ClearTempDirectory(userModel);
                            repoUtilityDriver.CommandExecution(command);

                            result.IsError = true;
                            result.IsCompleted = true;
                            result.ErrorMsg = "Операция загрузки прервана. Файлы в репозиторий не добавлены!";
                            result.ErrorCode = ResultErrorCode.UploadError;
                            return Results.Json(result);
                        }
                        if (ul.Name == "initUpload.fl")
                        {
                            logger?.LogInformation($"Пользователь {userModel.ToString()} загружает файл(ы) в репозиторий '{repo.Path}'.");
                            // Starts a session: it records the start, resets the user's upload
                            // state and buffer, and disposes the previous cancellation source
                            // before dropping it.
                            var command = new StartUpload(repo, userModel, packageName);
                            repoUtilityDriver.CommandExecution(command);

                            fileManager.NewUpload(userModel);
                            repoUtilityDriver.ClearUserBuffer(userModel);

                            userModel.UploadCancellationTokenSource?.Dispose();
                            userModel.UploadCancellationTokenSource = null;

                            //Если загрузка в пакетном режиме проверить наличие пакета с таким именем в репозитории
                            if (isp)
                            {
                                // A new cancellation source is created only in package mode.
                                // Single-file uploads later get their own source per file.
                                userModel.UploadCancellationTokenSource = new CancellationTokenSource();
                                var comand = new CheckPackageInRepo(repo, userModel, packageName)
                                {
                                    IsSubCommand = true
                                };
                                var comId = repoUtilityDriver.CommandExecution(comand);
                                // Waits up to 900 units for the duplicate check so that a clash
                                // with an existing package name is reported before any file is
                                // sent.
                                await repoUtilityDriver.Wait(comId, 900);
                                result.IsCompleted = true;
                                if (comand.IsHasPackage)
                                {
                                    result.IsError = true;
                                    result.ErrorCode = ResultErrorCode.ValidateError;
                                    result.ErrorMsg = $"Пакет с именем {packageName} уже содержится в репозитории.";
                                }
                                else
                                {
                                    result.IsError = false;
                                }
                            }

                            // Stores the changed user, including the new cancellation source, so
                            // that later requests from the same user see it.
                            memoryData.UpdateUser(userModel, userModel.ID);
                        }
                    }
                    else
                    {
                        logger?.LogWarning("Ошибка загрузки файла");
                    }
                }
                else
                {
                    // A missing repository gives a bare 400, with no Result body.
                    logger?.LogWarning("Не найден репозиторий для добавления");
                    return Results.BadRequest();
                }
            }

            return Results.Json(result);
        }

        /// <summary>
        /// isDir tells the command whether path is a directory or a single file. The ErrorCode
        /// returned is read right after queuing, so it reflects the command's state at that moment
        /// only.
        /// </summary>
        private static IResult FileRemove(HttpContext httpContext, IMemoryData memoryData, RepoUtilityDriver repoUtilityDriver, ILogger<Program> logger, int repoId, string path, bool isDir)
        {
            var userModel = GetUserModel(httpContext, memoryData);
            if (userModel == null) { return Results.Unauthorized(); }
            var result = new Result();

            var repo = memoryData.GetRepository(repoId, userModel.ID);
            if (repo == null) { return Results.BadRequest(); }
            logger?.LogInformation($"Пользователь {userModel.ToString()} удаляет файл '{path}' из репозитория '{repo.Path}'.");
            var command = new RemoveFile(repo, userModel, path, isDir);

            var cmdId=repoUtilityDriver.CommandExecution(command);
            result.CommandId = cmdId;
            result.CommandName = command.GetType().Name;
            result.CommandDescription = command.CommandDescription;
            result.ErrorCode = command.CommandResult.ErrorCode;

            return Results.Json(result);
        }

        /// <summary>
        /// Waits up to 120 units, shorter than the 900 used elsewhere. If the wait fails, NotFound
        /// is returned with the "(1)" marker. If the wait succeeds but the driver has no such
        /// command, the "(2)" marker is used.
        /// </summary>
        private static async Task<IResult> WhiteCommand(HttpContext httpContext, IMemoryData memoryData, RepoUtilityDriver repoUtilityDriver, ILogger<Program> logger, string id)
        {
            var userModel = GetUserModel(httpContext, memoryData);
            if (userModel == null) { return Results.Unauthorized(); }
            Result result = new Result();

            var getData = await repoUtilityDriver.Wait(id, 120);
            result.CommandId = id;
            if (getData)
            {

                var command = repoUtilityDriver.GetCommandById(id);
                if (command == null)
                {
                    result.ErrorMsg = "Команда не найдена. (2)";
                    result.IsError = true;
                    result.ErrorCode= ResultErrorCode.NotFound;
                    return Results.Json(result);
                }
                result.ErrorMsg = command.ResultMessage ?? "";
                result.IsCompleted = command.CommandState == CommandState.Complite;
                result.IsError = command.CommandState == CommandState.Error;
                result.ErrorCode = command.CommandResult.ErrorCode;
            }
            else
            {
                result.ErrorMsg = "Команда не найдена. (1)";
                result.IsError = true;
                result.IsCompleted = false;
                result.ErrorCode = ResultErrorCode.NotFound;
                return Results.Json(result);
            }

            return Results.Json(result);
        }


        /// <summary>
        /// Вернет user model если он есть в памяти и авторизован.
        /// </summary>
        private static UserModel? GetUserModel(HttpContext httpContext, IMemoryData memoryData)
        {
            // Returns null when the request has no authenticated identity, or when the cookie is
            // valid but MemoryData holds no user with that ID. Handlers treat null either as 401
            // or as an anonymous user labelled by IP.
            UserModel? userModel;
            if (httpContext?.User?.Identity?.IsAuthenticated != true)
            {
                return null;
            }
            // A missing user ID is looked up as an empty string rather than passed on as null.
            userModel = memoryData.GetUserByID(RUCommonFunc.GetUserID(httpContext) ?? "");
            return userModel;
        }

    }
}
