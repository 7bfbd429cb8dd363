/*
 * Starts the web server. Main activates the assembly resolver, then Run sets the working
 * directory, creates a startup logger, updates configuration, initializes repositories and runs
 * the generic host until it stops. The host reads only the two JSON configuration files,
 * environment variables and the command line, in that order, and later sources override earlier
 * ones. Serilog is then driven by that configuration, and systemd support is added.
 */
using System.Reflection;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Server.Configuration;
using Microsoft.AspNetCore;
using Serilog;
using Serilog.Events;

namespace Welletec.Common.Web.Server;

/// <summary>
/// Главный класс программы.
/// </summary>
public class Program
{
    #region Public methods

    /// <summary>
    /// Точка входа в программу.
    /// </summary>
    /// <param name="args">Аргументы командной строки.</param>
    public static void Main(string[] args)
    {
        AssemblyResolver.Activate();
        Run(args);
    }

    #endregion

    #region Private

    private static void Run(string[] args)
    {
        // Инициализируем каталог запуска.
        var executableFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        if (string.IsNullOrEmpty(executableFolder))
        {
            executableFolder = AppContext.BaseDirectory;
        }

        // The web root and relative paths depend on the current directory, so it is moved to the
        // executable's folder first.
        Directory.SetCurrentDirectory(executableFolder);

        // Настраиваем начальный логгер.
        Log.Logger = new LoggerConfiguration()
            .Enrich.FromLogContext()
            .WriteTo.Console()
            .WriteTo.File(Path.Combine(Globals.ProductLogsDirectory.FullName, "server_startup.log"), LogEventLevel.Verbose, outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}", rollingInterval: RollingInterval.Day)
            .CreateLogger();

        // Any failure during startup or while the host runs is logged as fatal; Main then returns
        // normally instead of rethrowing.
        try
        {
            Log.Information("Запуск сервера");

            // Обновляем конфигурацию программы.
            ConfigurationUpdater.Update();

            RepositoriesManager.Initialize();

            CreateHostBuilder(args).Build().Run();
            Log.Information("Сервер остановлен");
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Аварийная остановка сервера");
        }
        finally
        {
            Log.CloseAndFlush();
        }
    }

    private static IHostBuilder CreateHostBuilder(string[] args)
    {
        var builder = Host.CreateDefaultBuilder(args);
        // Replaces the startup logger with one configured from the host configuration and
        // services.
        builder.UseSerilog((context, services, configuration) =>
            configuration
                .ReadFrom.Configuration(context.Configuration)
                .ReadFrom.Services(services));
        builder
            .ConfigureAppConfiguration((configBuilder) =>
            {
                // The default sources are removed, so only the sources added below are read.
                configBuilder.Sources.Clear();
                configBuilder.AddJsonFile(ConfigurationFiles.ServerSettings.FullName);
                configBuilder.AddJsonFile(ConfigurationFiles.ServerConfig.FullName);
                configBuilder.AddEnvironmentVariables();
                configBuilder.AddCommandLine(args);
            })
            .ConfigureWebHostDefaults(webBuilder =>
                webBuilder
                    .UseWebRoot(Directory.GetCurrentDirectory())
                    .UseStartup<Startup>());
        builder.AddSystemServiceSupport();
        return builder;
    }

    #endregion
}
