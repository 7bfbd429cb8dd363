/*
 * Registers the web server's services: Swagger generation with a bearer JWT scheme and XML
 * documentation, the configuration objects, and HSTS and HTTPS redirection. HSTS and redirection
 * are added only when configuration enables them. Each method returns the same collection so calls
 * can be chained.
 */
using System.Reflection;

using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Swagger;

using Microsoft.AspNetCore.HttpsPolicy;
using Microsoft.OpenApi.Models;

namespace Welletec.Common.Web.Server;

internal static class ServiceCollectionExtensions
{
    public static IServiceCollection AddSwagger(this IServiceCollection services)
    {
        services.AddSwaggerGen(c =>
        {
            OpenApiSecurityScheme authentication = new()
            {
                BearerFormat = "JWT",
                Name = "JWT Authentication",
                In = ParameterLocation.Header,
                Type = SecuritySchemeType.Http,
                Scheme = "Bearer",
                Description = "Put **_ONLY_** your JWT Bearer token on textbox below!",
                Reference = new OpenApiReference()
                {
                    Id = "Bearer",
                    Type = ReferenceType.SecurityScheme
                }
            };

            c.SwaggerDoc("v1", new OpenApiInfo { Title = "Welletec.Common.Web", Version = "v1" });
            c.UseSwaggerExclude();
            c.UseSwaggerTags(SwaggerTags.All);
            // The scheme is registered under its reference id "Bearer". The requirement below
            // points to it with an empty scope list, so every operation in the document lists
            // bearer authentication.
            c.AddSecurityDefinition(authentication.Reference.Id, authentication);
            c.AddSecurityRequirement(new OpenApiSecurityRequirement
            {
                { authentication, [] }
            });

            // Both lookups are best effort, and either assembly can be skipped without error if
            // its XML file cannot be found.
            AddAssemblyDocumentation(c, "Welletec.Common.Web");
            AddAssemblyDocumentation(c, "Welletec.Common.Web.Server");
        });

        return services;
    }

    public static IServiceCollection AddConfiguration(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddSingleton(configuration);
        services.AddSingleton<ConfigurationValidator>();
        // This is scoped, so ServerConfig is bound again from configuration for each request
        // scope. An unbound configuration gives a default ServerConfig instead of null.
        services.AddScoped(provider => provider.GetRequiredService<IConfiguration>().Get<ServerConfig>() ?? new ServerConfig());

        return services;
    }

    public static IServiceCollection AddHsts(this IServiceCollection services, IConfiguration configuration)
    {
        // HSTS stays off unless Https:Hsts:Enabled is true, and when it is off no HSTS options are
        // registered at all.
        bool enabled = configuration.GetValue("Https:Hsts:Enabled", false);

        if (enabled is false)
        {
            return services;
        }

        return services.AddHsts(options =>
        {
            // When these keys are absent, preload is on, max age is 30 days and subdomains are
            // excluded.
            options.Preload = configuration.GetValue("Https:Hsts:Preload", true);
            options.MaxAge = TimeSpan.FromDays(configuration.GetValue("Https:Hsts:MaxAge", 30));
            options.IncludeSubDomains = configuration.GetValue("Https:Hsts:IncludeSubDomains", false);
        });
    }

    public static IServiceCollection AddHttpsRedirection(this IServiceCollection services, IConfiguration configuration)
    {
        bool enabled = configuration.GetValue("Https:Redirection:Enabled", false);

        if (enabled is false)
        {
            return services;
        }

        return services.AddHttpsRedirection(options =>
        {
            // The port defaults to 443 when it is not configured.
            options.HttpsPort = configuration.GetValue("Https:Redirection:Port", 443);
        });
    }

    private static void AddAssemblyDocumentation(Swashbuckle.AspNetCore.SwaggerGen.SwaggerGenOptions options, string name)
    {
        Assembly[] domainAssemblies = AppDomain.CurrentDomain.GetAssemblies();
        // Only assemblies already loaded into the current AppDomain are searched, matched by
        // simple name, so an assembly not loaded yet is silently skipped.
        Assembly? domainAssembly = Array.Find(domainAssemblies, item => item.GetName().Name == name);

        if (domainAssembly is null)
        {
            return;
        }

        // An assembly without a file location yields no directory, so no XML file is added for it.
        string? path = Path.GetDirectoryName(domainAssembly.Location);

        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        // The XML file is expected beside the assembly under the same name, such as
        // Welletec.Common.Web.xml.
        string xmlFilePath = Path.Combine(path, $"{name}.xml");

        if (File.Exists(xmlFilePath) is false)
        {
            return;
        }

        options.IncludeXmlComments(xmlFilePath);
    }
}
