using Microsoft.Extensions.Configuration.Json;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Welletec.Common.Web.Server.Configuration;

/// <summary>
/// Методы расширений, связанные с конфигурацией приложения.
/// </summary>
internal static class ConfigurationExtensions
{
    /// <summary>
    /// Добавляет конфигурационные данные сервера в коллекцию служб приложения.
    /// </summary>
    /// <param name="services">Коллекция служб приложения.</param>
    /// <returns>Измененная коллекция служб приложения.</returns>
    public static IServiceCollection AddServerConfig(this IServiceCollection services)
    {
        // Scoped, so each request scope re-reads IConfiguration and sees values reloaded by
        // SetServerConfig.
        return services.AddScoped<ServerConfig>(provider =>
        {
            var configuration = provider.GetService<IConfiguration>();
            // When IConfiguration is not registered, the factory falls back to a ServerConfig with
            // default values.
            var config = configuration?.GetServerConfig();
            return config ?? new ServerConfig();
        });
    }

    /// <summary>
    /// Возвращает из заданной конфигурации данные, относящиеся к работе сервера.
    /// </summary>
    /// <param name="config">Конфигурация.</param>
    /// <returns>Конфигурационные данные, относящиеся к работе сервера.</returns>
    public static ServerConfig GetServerConfig(this IConfiguration config)
    {
        // A missing section yields a default object rather than null, so callers never get null
        // sections.
        return new ServerConfig()
        {
            Version = VersionInfo.Parse(config.GetValue<string>("version") ?? string.Empty),
            Repository = config.GetSection("repository").Get<RepositoryConfig>() ?? new RepositoryConfig(),
            Authentication = config.GetSection("authentication").Get<AuthenticationConfig>() ?? new AuthenticationConfig(),
            Security = config.GetSection("security").Get<SecurityConfig>() ?? new SecurityConfig(),
            Synchronization = config.GetSection("synchronization").Get<SynchronizationConfig>() ?? new SynchronizationConfig(),
            Integration = config.GetSection("integration").Get<IntegrationConfig>() ?? new IntegrationConfig()
        };
    }

    /// <summary>
    /// Устанавливает для заданной конфигурации заданные данные, относящиеся к работе сервера.
    /// </summary>
    /// <param name="config">Конфигурация.</param>
    /// <param name="serverConfig">Конфигурационные данные, относящиеся к работе сервера.</param>
    /// <exception cref="InvalidOperationException">
    /// Файл с настройками сервера имеет атрибут "Только чтение".
    /// </exception>
    public static void SetServerConfig(this IConfiguration config, ServerConfig serverConfig)
    {
        var fileInfo = ConfigurationFiles.ServerConfig;
        if (fileInfo.IsReadOnly)
        {
            throw new InvalidOperationException($"Файл '{fileInfo.FullName}' доступен только для чтения.");
        }

        // The file is written before the provider reloads, so the reload picks up the values just
        // saved.
        File.WriteAllText(
            ConfigurationFiles.ServerConfig.FullName,
            JsonSerializer.Serialize(serverConfig, Globals.ConfigJsonSerializerOptions),
            System.Text.Encoding.UTF8);

        // Only a root exposes its providers; for any other IConfiguration the file is written but
        // in-memory values stay as they were.
        if (config is not IConfigurationRoot root)
            return;

        // Matched by the exact path the provider was registered with (the bare file name), not by
        // the full path.
        var configurationFileProvider = root.Providers.OfType<JsonConfigurationProvider>().FirstOrDefault(item => item.Source.Path == ConfigurationFiles.CONFIG_FILE_NAME);
        configurationFileProvider?.Load();
    }
}
