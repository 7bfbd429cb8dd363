using Asp.Versioning;
using Welletec.Polynom.Web.Administrator.Api;
using Welletec.Polynom.Web.Administrator.Api.Endpoints;
using Welletec.Polynom.Web.Administrator.Data;
using Welletec.Polynom.Web.Api.Core;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Identity;
using Welletec.Polynom.Web.Api.Identity.Data;
using Welletec.Polynom.Web.Api.Identity.Services;
using Welletec.Polynom.Web.Api.Infrastructure.Worker;
using Welletec.Polynom.Web.Api.Plugins.Basic;
using Welletec.Polynom.Web.Api.PolynomApiDataSource;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Services;
using Welletec.Polynom.Web.Api.V1;
using Welletec.Polynom.Web.Conf;
using Welletec.Polynom.Web.Core.Interfaces;
using Welletec.Polynom.Web.Env;
using Welletec.Polynom.Web.Host;
using Welletec.Polynom.Web.Jwt;
using Microsoft.AspNetCore.Authentication.JwtBearer;

// The Polynom web API (V1 controllers) and the administrator API in one host.
var builder = WebApplication.CreateBuilder(args);
var configuration = builder.Configuration;

if (!string.IsNullOrEmpty(configuration["WebDataPath"]))
    WebServerEnvironment.WebDataPath = Path.GetFullPath(configuration["WebDataPath"]!);
Welletec.Polynom.Common.Environment.FilesPath.EnsureDirectory();
ApiServerConfiguration.Configure(configuration);

builder.Services.AddControllers(options =>
    {
        options.InputFormatters.Add(new TextPlainInputFormatter());
        options.ModelBinderProviders.Insert(0, new RequestInterfaceModelBinderProvider());
        // The request models leave optional strings non-nullable (nullable annotations only): they are not required.
        options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true;
    })
    .AddApplicationPart(typeof(RootController).Assembly)
    .AddApplicationPart(typeof(WebApiPluginController).Assembly)
    .AddApplicationPart(typeof(AuthController).Assembly)
    .AddXmlSerializerFormatters()
    .AddJsonOptions(options =>
    {
        options.JsonSerializerOptions.Converters.Add(new IdentifiableObjectConverter());
        options.JsonSerializerOptions.Converters.Add(new IdentifiableObjectListConverter());
        options.JsonSerializerOptions.Converters.Add(new RequestInterfaceConverterFactory());
    });
builder.Services.AddApiVersioning(options =>
{
    options.DefaultApiVersion = new ApiVersion(1);
    options.AssumeDefaultVersionWhenUnspecified = true;
}).AddMvc();

builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme)
    .AddJwtBearer(options =>
    {
        options.MapInboundClaims = false;
        options.TokenValidationParameters = JwtTokenTools.CreateValidationParameters(configuration.GetAuthenticationConf());
    });
builder.Services.AddAuthorization();
builder.Services.AddSignalR();
builder.Services.AddExceptionHandler<ApiExceptionHandler>();
builder.Services.AddProblemDetails();

builder.Services.AddHttpContextAccessor();
builder.Services.AddScoped<IHttpContextService, HttpContextService>();
builder.Services.AddScoped<IPolynomApiEventsHub, PolynomApiEventsHub>();
builder.Services.AddSingleton<IWorkerService, WorkerService>();
builder.Services.ConfigurePolynomApi();
builder.Services.AddWebServerDbContext();
builder.Services.ConfigureIdentity();
builder.Services.AddWebAdministratorDbContext();
builder.Services.ConfigureAdministratorApi();
builder.Services.AddHostedService<PolynomApiCleanService>();
builder.Services.AddHostedService<StaticFilesCleanService>();
builder.Services.AddHostedService<RefreshTokenCleanupBackgroundService>();

var app = builder.Build();

WebServerIdentityDataExtensions.CreatedDb(args);
AdministratorIdentityDataExtensions.CreatedDb(args);

app.UseExceptionHandler();
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.MapHub<PolynomHub>("/hubs/polynom");

app.Run();

public partial class Program;
