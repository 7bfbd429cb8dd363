/*
 * Wires up the web host. ConfigureServices registers the key source, MVC options, CORS, JWT bearer
 * validation, the server's singletons and its per-request validators and repository, and Configure
 * assembles the middleware pipeline in front of the controllers and static applications.
 * ServerManager is registered once as a singleton and handed to the host as its hosted service, so
 * the instance the host starts is the same one whose state the maintenance switches change. At
 * start it validates configuration, stays in maintenance if any repository setting is invalid, and
 * otherwise starts three background services without waiting and reports Normal once they finish
 * starting. CustomProblemDetailsFactory fills error bodies with a reason phrase, a status-based
 * type string and a trace id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Welletec.Common.Web.Extensions;
using Welletec.Common.Web.Formatters;
using Welletec.Common.Web.Providers;
using Welletec.Common.Web.Server.Cryptography;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Timers;

using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Formatters;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Welletec.Common.Web.Server.Administration;
using Welletec.Common.Web.Server.Logging;
using Welletec.Common.Web.Server.Synchronization;
using Welletec.Common.Web.Server.Auth2;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Repositories;
using System.Text;

namespace Welletec.Common.Web.Server
{
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        public void ConfigureServices(IServiceCollection services)
        {
            // A missing "authentication" section falls back to a default AuthenticationConfig, so
            // a key source is always created; the same instance is registered here and later
            // supplies the token validation key.
            var authenticationConfig = Configuration.GetSection("authentication").Get<AuthenticationConfig>() ?? new AuthenticationConfig();
            var cryptographicKeysSource = CryptographicKeysSource.Create(authenticationConfig);
            services.AddSingleton(cryptographicKeysSource);
            services.AddSingleton<ICryptographer, RsaCryptographer>();
            services.Configure<ApiBehaviorOptions>(options =>
            {
                // With the automatic invalid-model filter suppressed, invalid input no longer
                // short-circuits before actions; the factory below stays available to code that
                // asks for it, such as ControllerBase.ValidationProblem.
                options.SuppressModelStateInvalidFilter = true;
                options.InvalidModelStateResponseFactory = context =>
                {
                    // Resolved per request so the transient CustomProblemDetailsFactory registered
                    // below is used, which defaults the status to 422 to match the result type.
                    var problemDetailsFactory = context.HttpContext.RequestServices.GetRequiredService<ProblemDetailsFactory>();
                    var problemDetails = problemDetailsFactory.CreateValidationProblemDetails(context.HttpContext, context.ModelState);
                    return new UnprocessableEntityObjectResult(problemDetails)
                    {
                        ContentTypes =
                        {
                            "application/problem+json"
                        }
                    };
                };
            });
            services.AddHsts(Configuration);
            services.AddHttpsRedirection(Configuration);
            services.AddCors(options =>
            {
                options.AddDefaultPolicy(builder =>
                {
                    builder.AllowAnyOrigin()
                        .AllowAnyMethod()
                        .AllowAnyHeader();
                });
            });
            services.AddControllers(options =>
            {
                // Inserting at Count appends, so the text/plain formatters are tried only after
                // the built-in ones.
                options.InputFormatters.Insert(options.InputFormatters.Count, new TextPlainInputFormatter());
                options.OutputFormatters.Insert(options.OutputFormatters.Count, new TextPlainOutputFormatter());
                // A global filter, so every controller response is marked no-store with no cache
                // location.
                options.Filters.Add(new ResponseCacheAttribute { NoStore = true, Location = ResponseCacheLocation.None });
                // Index 0 makes this provider the first consulted, ahead of the default binders.
                options.ModelBinderProviders.Insert(0, new GuidFromBodyModelBinderProvider());
            }).ConfigureApplicationPartManager(manager =>
            {
                manager.FeatureProviders.Add(new InternalControllerFeatureProvider());
            });
            services.AddSwagger();
            services.AddHttpContextAccessor();
            services.AddAuthentication("Bearer")
                .AddJwtBearer(options =>
                {
                    options.RequireHttpsMetadata = false;
                    // ClockSkew of zero drops the usual grace period, so a token is rejected the
                    // moment its expiry passes; issuer and audience must both equal the fixed
                    // string below.
                    options.TokenValidationParameters = new TokenValidationParameters
                    {
                        ClockSkew = TimeSpan.Zero,
                        ValidateIssuer = true,
                        ValidateAudience = true,
                        ValidateLifetime = true,
                        ValidateIssuerSigningKey = false,
                        ValidIssuer = "Welletec",
                        ValidAudience = "Welletec",
                        IssuerSigningKey = cryptographicKeysSource.PublicSecurityKey,
                    };
                });
            services.AddConfiguration(Configuration);
            services.AddLogging();
            services.AddTransient<ProblemDetailsFactory, CustomProblemDetailsFactory>();
            services.AddSingleton<ServerManager>();
            // Resolving the registered singleton instead of AddHostedService<ServerManager>()
            // keeps one instance; a second would hold its own ServerState and background list.
            services.AddHostedService(provider => provider.GetRequiredService<ServerManager>());
            services.AddSingleton<ActiveRepositoryManager>();
            services.AddTransient<DailyPeriodicTimer>();
            services.AddSingleton<BlockInactiveUsersService>();
            services.AddSingleton<RemoveInactiveSessionsService>();
            services.AddSingleton<MessageBrokerListener>();
            services.AddSingleton<ActionsLogWriter>();
            services.AddAdministration();
            services.AddSingleton<Auth2SessionsManager>();
            services.AddSingleton<ChangePasswordSessionsManager>(); 
            services.AddSingleton<IMessageBroker, MessageBroker>();
            services.AddSingleton<OrganizationImportService>();
            // Each request scope gets its repository from whatever ActiveRepositoryManager
            // currently opens.
            services.AddScoped<IRepository>(provider => provider.GetRequiredService<ActiveRepositoryManager>().Open());
            services.AddScoped<IDataModelValidator, DataModelValidator>();
            services.AddScoped<IDataIntegrityValidator, DataIntegrityValidator>();
            services.AddScoped<IPasswordValidator, PasswordValidator>();
        }

        public void Configure(IApplicationBuilder app, IWebHostEnvironment env, IHostApplicationLifetime appLifetime, ILogger<Startup> logger)
        {
            app.UseSwagger();
            app.UseSwaggerUI(c =>
            {
                c.SwaggerEndpoint("/swagger/v1/swagger.json", "Welletec.Common.Web v1");
                // The UI is served under /api, reading the document from the endpoint path above.
                c.RoutePrefix = "api";
            });
            app.UseRewriteAssets();
            // Routing runs before CORS and authentication so those stages can see the matched
            // endpoint.
            app.UseRouting();
            app.ConfigureHsts(Configuration);
            app.ConfigureHttpsRedirection(Configuration);
            app.UseCors();
            app.ConfigureLocalization();
            // These four run in registration order before authentication: the server-state check
            // comes first, and the error handler, being last of them, can only see what happens
            // later in the pipeline.
            app.UseMiddleware<ServerStateValidationMiddleware>();
            app.UseMiddleware<SynchronizationMiddleware>();
            app.UseMiddleware<ActionsLoggerMiddleware>();
            app.UseMiddleware<ErrorHandlerMiddleware>();
            app.UseAuthentication();
            app.UseAuthorization();
            // Placed after UseAuthorization, so it sees the user already established by bearer
            // authentication.
            app.UseMiddleware<DeferredAuthenticationMiddleware>();
            app.ConfigureStaticFiles(env, logger);
            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
            });
            app.ConfigureApplications(env, logger);
        }
    }

    class ServerManager : IHostedService
    {
        private readonly ILogger<ServerManager> _Logger;
        private readonly IConfiguration _Configuration;
        private readonly ConfigurationValidator _ConfigurationValidator;
        private readonly IServiceProvider _ServiceProvider;
        private readonly List<BackgroundService> _BackgroundServices = [];
        /// <summary>
        /// Transitions: Initializing to Normal once background services start, Initializing to
        /// Maintenance on repository config errors, Normal to Maintenance by the switch, and
        /// Maintenance back to Initializing by the other switch.
        /// </summary>
        private ServerState _ServerState = ServerState.Initializing;

        public ServerManager(IConfiguration configuration, ConfigurationValidator configurationValidator, IServiceProvider serviceProvider, ILogger<ServerManager> logger)
        {
            _Configuration = configuration;
            _ConfigurationValidator = configurationValidator;
            _ServiceProvider = serviceProvider;
            _Logger = logger;
        }

        public ServerState ServerState => _ServerState;

        /// <summary>
        /// Allowed only from Normal; the state flips before stopping so the new mode is visible
        /// while services shut down, and the stops run concurrently without cancellation.
        /// </summary>
        public async Task SwitchServerToMaintenanceModeAsync()
        {
            if (_ServerState != ServerState.Normal)
                throw new InvalidOperationException(Resources.OnlyServerThatIsInNormalModeCanBePutIntoMaintenanceMode);
            _ServerState = ServerState.Maintenance;
            await Task.WhenAll(_BackgroundServices.Select(x => x.StopAsync(CancellationToken.None)));
            _Logger.LogInformation("Сервер переведён в режим обслуживания.");
        }

        /// <summary>
        /// Returns as soon as initialization is scheduled, so callers see Initializing until the
        /// background services finish starting.
        /// </summary>
        public async Task SwitchServerToNormalModeAsync()
        {
            if (_ServerState != ServerState.Maintenance)
                throw new InvalidOperationException(Resources.OnlyServerThatIsInMaintenanceModeCanBePutIntoNormalMode);
            await InitializeServerAsync();
        }

        Task IHostedService.StartAsync(CancellationToken cancellationToken)
        {
            return InitializeServerAsync(cancellationToken);
        }

        /// <summary>
        /// Stops the same services the server started; if initialization ended in maintenance the
        /// list is empty and this completes at once.
        /// </summary>
        Task IHostedService.StopAsync(CancellationToken cancellationToken)
        {
            return Task.WhenAll(_BackgroundServices.Select(x => x.StopAsync(cancellationToken)));
        }

        private Task InitializeServerAsync(CancellationToken cancellationToken = default)
        {
            _Logger.LogInformation("Запущен процесс инициализации сервера.");
            // Reset first so a rerun after maintenance reports Initializing while it works.
            _ServerState = ServerState.Initializing;
            var validationResult = ValidateServerConfig();
            if (!validationResult.IsValid)
            {
                var builder = new StringBuilder();
                builder.AppendLine("Обнаружены ошибки в настройках сервера:");
                // Each entry is a key and its errors; a key "repository" with two errors logs "
                // repository:" then two lines indented by four spaces.
                foreach (var item in validationResult)
                {
                    builder.AppendLine($"  {item.Key}:");
                    builder.AppendLine(string.Join(Environment.NewLine, item.Value.Errors.Select(x => $"    " + x.ErrorMessage)));
                }
                _Logger.LogError(builder.ToString());
                // Only keys starting with "repository" (case-sensitive) block startup; other
                // invalid settings are logged and initialization continues.
                var repositoryProperties = validationResult.Keys.Where(item => item.StartsWith("repository")).Select(item => validationResult[item]).ToList();
                if (repositoryProperties.Count > 0)
                {
                    _ServerState = ServerState.Maintenance;
                    return Task.CompletedTask;
                }
            }
            // Filled once; a later reinitialization restarts the same singleton instances instead
            // of adding duplicates.
            if (_BackgroundServices.Count == 0)
            {
                _BackgroundServices.Add(_ServiceProvider.GetRequiredService<BlockInactiveUsersService>());
                _BackgroundServices.Add(_ServiceProvider.GetRequiredService<RemoveInactiveSessionsService>());
                _BackgroundServices.Add(_ServiceProvider.GetRequiredService<MessageBrokerListener>());
            }
            // Started on the thread pool and not awaited, so host startup is not held up; the
            // continuation sets Normal after every start task has completed.
            _ = Task.Run(() => Task.WhenAll(_BackgroundServices.Select(x => x.StartAsync(cancellationToken))).ContinueWith(_ =>
            {
                _ServerState = ServerState.Normal;
                _Logger.LogInformation("Процесс инициализации сервера завершился успешно.");
            }, CancellationToken.None), CancellationToken.None);
            return Task.CompletedTask;
        }

        private ModelStateDictionary ValidateServerConfig()
        {
            // Binds the whole configuration root; if binding yields null a default ServerConfig is
            // validated instead.
            var serverConfig = _Configuration.Get<ServerConfig>() ?? new ServerConfig();
            return _ConfigurationValidator.Validate(serverConfig);
        }
    }

    /// <summary>
    /// Builds the bodies returned for errors and validation failures, each tagged with a trace id.
    /// </summary>
    class CustomProblemDetailsFactory : ProblemDetailsFactory
    {
        public override ProblemDetails CreateProblemDetails(HttpContext httpContext, int? statusCode = null, string? title = null, string? type = null,
            string? detail = null, string? instance = null)
        {
            // With no status, Status stays null, the title comes from GetReasonPhrase(0), which is
            // empty, and the type ends in 0.
            var problemDetails = new ProblemDetails
            {
                Status = statusCode,
                Title = title ?? ReasonPhrases.GetReasonPhrase(statusCode ?? 0),
                Type = type ?? GetDefaultType(statusCode ?? 0),
                Detail = detail,
                Instance = instance,
            };
            // The current Activity id is preferred so the id matches distributed tracing; without
            // one the request's TraceIdentifier is used.
            var traceId = Activity.Current?.Id ?? httpContext.TraceIdentifier;
            problemDetails.Extensions["traceId"] = traceId;
            return problemDetails;
        }

        public override ValidationProblemDetails CreateValidationProblemDetails(
            HttpContext httpContext,
            ModelStateDictionary modelStateDictionary,
            int? statusCode = null,
            string? title = null,
            string? type = null,
            string? detail = null,
            string? instance = null)
        {
            // Validation defaults: status 422, title from GetReasonPhrase(422) ("Unprocessable
            // Entity"), and the request path as instance, which CreateProblemDetails does not
            // default.
            statusCode ??= 422;
            type ??= GetDefaultType(statusCode.Value);
            instance ??= httpContext.Request.Path;
            title ??= ReasonPhrases.GetReasonPhrase(statusCode.Value);
            var problemDetails = new ValidationProblemDetails(modelStateDictionary)
            {
                Status = statusCode,
                Title = title,
                Type = type,
                Instance = instance,
            };
            var traceId = Activity.Current?.Id ?? httpContext.TraceIdentifier;
            problemDetails.Extensions["traceId"] = traceId;
            return problemDetails;
        }

        /// <summary>
        /// Appends the status code to a fixed base address, so 404 yields that address followed by
        /// "/404".
        /// </summary>
        private static string GetDefaultType(int statusCode) => string.Format("https://httpstatuses.io/{0}", statusCode);
    }
}
