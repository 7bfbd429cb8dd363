/*
 * Extension methods that add optional middleware to the ASP.NET Core request pipeline. HSTS and
 * HTTPS redirection each depend on a configuration flag that defaults to off. Static files are
 * served from content-root folders and from a reports folder under the product data directory.
 * Each request gets a UI culture taken from Accept-Language, and every path outside /api is handed
 * to single-page apps. Each public method returns the same builder so calls can be chained, and
 * the order of those calls sets the order of the middleware.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Welletec.Common.Web.Extensions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SpaServices;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;

namespace Welletec.Common.Web.Server;

internal static class ApplicationBuilderExtensions
{
    public static IApplicationBuilder ConfigureHsts(this IApplicationBuilder app, IConfiguration configuration)
    {
        // A missing key or section reads as false, so HSTS stays off unless configuration turns it
        // on.
        var enabled = configuration.GetValue("Https:Hsts:Enabled", false);

        if (!enabled)
            return app;

        return app.UseHsts();
    }

    public static IApplicationBuilder ConfigureHttpsRedirection(this IApplicationBuilder app,
        IConfiguration configuration)
    {
        var enabled = configuration.GetValue("Https:Redirection:Enabled", false);

        if (!enabled)
            return app;

        return app.UseHttpsRedirection();
    }

    public static IApplicationBuilder ConfigureStaticFiles(this IApplicationBuilder app, IWebHostEnvironment env,
        ILogger<Startup> logger)
    {
        var root = env.ContentRootPath;

        // доступ к общим ресурсам (например CSS-файлам)
        var path = Path.Combine(root, "assets");
        // A missing folder is skipped without error, so the server still starts without assets or
        // docs.
        if (Directory.Exists(path))
        {
            app.UseCommonAssets(path, "/assets");
        }

        // файлы документации
        path = Path.Combine(root, "doc");
        if (Directory.Exists(path))
        {
            // The "doc" folder is exposed under /help, so doc/index.html is served at
            // /help/index.html.
            app.UseStaticFiles(new StaticFileOptions
            {
                FileProvider = new PhysicalFileProvider(path), RequestPath = "/help"
            });
        }

        // файлы отчетов 
        path = Path.Combine(Globals.ProductDataDirectory.FullName, "reports", "import");
        if (!Directory.Exists(path))
        {
            // A failure is only logged; the Exists check below then skips the mapping, since
            // PhysicalFileProvider needs an existing directory.
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception e)
            {
                logger.LogError(e, "Не удалось создать папку для хранения отчетов");
            }
        }

        if (Directory.Exists(path))
        {
            app.UseStaticFiles(new StaticFileOptions
            {
                FileProvider = new PhysicalFileProvider(path), RequestPath = "/reports/import"
            });
        }

        return app;
    }

    public static IApplicationBuilder ConfigureLocalization(this IApplicationBuilder app)
    {
        // устанавливаем язык
        app.Use(async (context, next) =>
        {
            var al = context.Request.Headers.AcceptLanguage.ToString();

            // если пусто, то принудительно устанавливаем ru
            if (string.IsNullOrEmpty(al))
                al = "ru";

            // Only the first entry is kept and any q-weights are ignored. For example,
            // "en-US,en;q=0.9" gives "en-US", and it falls back to "ru" unless "en-us" is in
            // SupportedCultures.
            var lang = al.Split(',')[0].Trim();

            if (!Globals.SupportedCultures.Contains(lang.ToLower()))
            {
                lang = "ru";
            }

            // Only the UI culture is set, so resource lookup follows the request, while
            // CurrentCulture formatting of numbers and dates is left as it is.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);

            await next.Invoke();
        });
        return app;
    }

    public static IApplicationBuilder ConfigureApplications(this IApplicationBuilder app, IWebHostEnvironment env,
        ILogger<Startup> logger)
    {
        var root = env.ContentRootPath;

        var appsPath = Path.Combine(root, "apps");

        // StartsWithSegments matches "/api" and "/api/x" but not "/apis", so API calls never reach
        // the SPA branch.
        app.MapWhen(context => !context.Request.Path.StartsWithSegments(new PathString("/api")),
            builder => { ConfigureApplications(builder, appsPath, logger); });

        return app;
    }

    private static void ConfigureApplications(IApplicationBuilder app, string appsPath, ILogger<Startup> logger)
    {
        // специальный путь /administrator выводит приложения для администраторов
        app.Map("/administrator", builder => { ConfigureApplication(builder, "administrator"); });

        // путь /current-user выводит приложения для текущего пользователя
        app.Map("/current-user", builder => { ConfigureApplication(builder, "current-user"); });

        // корневой URL выводит приложения для конфигураторов
        app.Map("", builder => { ConfigureApplication(builder, "configurator"); });

        return;

        // Map removes the matched prefix, so /administrator/main.js is looked up as main.js in
        // apps/administrator. The empty-path map is registered last, so the two named prefixes are
        // tried first.
        void ConfigureApplication(IApplicationBuilder builder, string appName)
        {
            // путь к приложению 
            var appPath = Path.Combine(appsPath, appName);

            // The branch is left with no middleware, so its requests reach the end of the pipeline
            // and get a 404.
            if (!Directory.Exists(appPath))
            {
                logger.LogError("Не удалось подключить приложение {Path}", appPath);
                return;
            }

            // Unknown extensions are not served by default, so .properties files need this mapping
            // to be downloadable at all.
            var defaultContentTypeProvider = new FileExtensionContentTypeProvider
            {
                Mappings = { [".properties"] = "application/octet-stream" }
            };

            var fileOptions = new StaticFileOptions
            {
                FileProvider = new PhysicalFileProvider(appPath),
                ContentTypeProvider = defaultContentTypeProvider,
                OnPrepareResponse = context =>
                {
                    var fileName = context.File.Name;
                    if (fileName.EndsWith(".js", StringComparison.OrdinalIgnoreCase) ||
                        fileName.EndsWith(".css", StringComparison.OrdinalIgnoreCase))
                    {
                        context.Context.Response.Headers.CacheControl = "no-cache, no-store, must-revalidate";
                        context.Context.Response.Headers.Pragma = "no-cache";
                        context.Context.Response.Headers.Expires = "0";
                    }
                },
            };

            // The same options are passed to UseSpa below, so the fallback page uses the same
            // folder, content types and headers.
            builder.UseSpaStaticFiles(fileOptions);

            // UseSpa rewrites requests that matched no file to the default page, so client-side
            // routes load the app.
            builder.UseSpa(spa =>
            {
                spa.Options.StartupTimeout = TimeSpan.FromMinutes(5);
                spa.Options.DefaultPageStaticFileOptions = fileOptions;
            });

            logger.LogInformation("Подключено приложение {Path}", appPath);
        }
    }
}
