/*
 * Configures the service's dependency container and HTTP pipeline: certificate authentication,
 * controllers that write enums as strings, a validation-error response shape, and storage, upload,
 * backup and archive-check services. Scoped services get a new instance per request, and
 * singletons are shared across requests. Requests pass through the operation-scope middleware
 * first, then exception handling, routing and authentication, and finally controller endpoints.
 */
using Welletec.Plm.FileArchiveService.Configuration;
using Welletec.Plm.FileArchiveService.Logging;
using Welletec.Plm.FileArchiveService.Resources;
using Welletec.Plm.FileArchiveService.Services;
using Welletec.Plm.FileArchiveService.Services.Backup;
using Welletec.Plm.FileArchiveService.Services.FileArchiveTest;
using Welletec.Plm.ServerApi.Services;
using Microsoft.AspNetCore.Mvc;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService
{
    public class Startup
    {
        public IConfiguration Configuration { get; }

        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
            // Binds ApplicationConfiguration as options from the full host configuration,
            // including settings.json.
            services.Configure<ApplicationConfiguration>(Configuration);

            // Enable Certificate Authentication
            services.AddAuthentication("Certificate")
                .AddCertificate(options =>
            {
            });

            services.AddControllers()
                    .AddJsonOptions(options =>
                    {
                        // Enums travel as their names, so a value serializes as "Name" instead of
                        // its number, and requests must send names as well.
                        options.JsonSerializerOptions.Converters.Add(new JsonStringEnumConverter());
                    })
                    ;

            services.AddSingleton<IFileArchiveListService, FileArchiveListFileService>();

            services.Configure<ApiBehaviorOptions>(apiBehavior =>
            {
                // Replaces the default 400 body for invalid models with a ValidationProblemDetails
                // that carries the model-state errors, a fixed Type URI and a localized title.
                apiBehavior.InvalidModelStateResponseFactory = context =>
                   new BadRequestObjectResult(new ValidationProblemDetails(context.ModelState)
                   {
                       Type = "http://filearchiveservice/error/validation",
                       Title = ErrorMessages.ValidationErrorTitle,
                   });
            });

            services.AddScoped<IFileArchiveStorageService, FileArchiveDiskStorageService>();
            services.AddScoped<IFileArchiveUploadService, FileArchiveFileSystemUploadService>();
            // Registered scoped so that the UseMiddleware call in Configure can resolve an
            // instance from the container for each request.
            services.AddScoped<OperationScopeMiddleware>();

            // Резервное копирование и восстановление
            services.AddSingleton<ICompressorFactory, ZipArchiveCompressorFactory>();
            services.AddSingleton<IFileArchiveBackupService, FileArchiveBackupService>();
            services.AddSingleton<INotificationService, NotificationService>();

            // Тестирование служвы файловых архивов
            services.AddSingleton<ICheckSumCalculator, Crc32Calculator>();
            services.AddSingleton<IFileArchiveCheckService, FileArchiveCheckService>();
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // Added first, so it wraps every later component, including the exception handler.
            app.UseMiddleware<OperationScopeMiddleware>();

            // Перенаправление при выбросе исключения
            app.UseExceptionHandler("/error");

            app.UseHttpsRedirection();

            app.UseRouting();

            // Placed after routing and before endpoints, so the certificate identity is set before
            // any controller runs.
            app.UseAuthentication();

            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
            });
        }
    }
}
