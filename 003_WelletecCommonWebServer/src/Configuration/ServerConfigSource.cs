using System;
using System.Text.Json.Nodes;

using Microsoft.Extensions.Configuration.Json;
using Microsoft.Extensions.Configuration;

using Serilog;
using System.IO;

namespace Welletec.Common.Web.Server.Configuration
{
    /// <summary>
    /// Расширения <see cref="IConfigurationBuilder"/> для использования настроек сервера
    /// </summary>
    internal static class ServerConfigExtensions
    {
        /// <summary>
        /// Добавляет в качестве источника настроек добавляет настройке сервера
        /// </summary>
        /// <param name="builder">Конструктор конфигурации. Не <see langword="null"/></param>
        /// <returns>Возвращает тотже экземпляр конструктора с зарегистрированным источником <see cref="ServerConfigSource"/></returns>
        public static IConfigurationBuilder AddServerConfig(
            this IConfigurationBuilder builder)
        {
            return builder.Add(new ServerConfigSource());
        }
    }

    /// <summary>
    /// Адаптация <see cref="JsonConfigurationProvider"/> для работы с настройками сервера
    /// </summary>
    internal class ServerConfigProvider : JsonConfigurationProvider
    {
        public ServerConfigProvider(ServerConfigSource source) : base(source)
        {
        }
    }

    /// <summary>
    /// Источник настроек из файла "Welletec.Common.Web.Server.config"
    /// </summary>
    internal class ServerConfigSource : JsonConfigurationSource
    {
        /// <summary>
        /// Создает экземпляр источника настроек с путем по умолчанию "Welletec.Common.Web.Server.config"
        /// </summary>
        public ServerConfigSource()
        {
            // Default used when the file is not found under WELLETEC_COD_PATH; GetFullPath below
            // resolves it against the working directory.
            Path = "./Welletec.Common.Web.Server.config";

            string codPath = GetCodPath();
            // An empty codPath makes Combine return just the file name, so the check then looks in
            // the working directory and Path is overwritten with the bare name.
            string finSourcePath = System.IO.Path.Combine(codPath, "Welletec.Common.Web.Server.config");
            if (File.Exists(finSourcePath))
            {
                Path = finSourcePath;
            }
            // Must run after Path is chosen so FullPath matches the logged and loaded file.
            FullPath = System.IO.Path.GetFullPath(Path);

            Log.Information("Используются настройки сервера из '{Path}'", Path);

            // The file is read once; edits to it take effect only after a restart.
            ReloadOnChange = false;
            // Has to run after Path is final, because it sets the file provider from the directory
            // part of Path.
            ResolveFileProvider();
        }

        /// <summary>
        /// Полный путь файла настроек
        /// </summary>
        public string FullPath { get; }

        /// <summary>
        /// Возвращает экземпляр провайдера настроек для файла "Welletec.Common.Web.Server.config"
        /// </summary>
        /// <param name="builder">Конструктор конфигурации</param>
        public override IConfigurationProvider Build(IConfigurationBuilder builder)
        {
            // Fills in the file provider and error handling from the builder where this source
            // left them unset.
            EnsureDefaults(builder);
            return new ServerConfigProvider(this);
        }

        // Метод для получения пути из переменных среды
        private static string GetCodPath()
        {
            // Сначала пробуем получить системную переменную среды
            string? codPath = Environment.GetEnvironmentVariable("WELLETEC_COD_PATH", EnvironmentVariableTarget.Machine);

            // Если системная переменная пуста или null, пробуем переменную текущего процесса
            if (string.IsNullOrEmpty(codPath))
            {
                // Process-level value is consulted only when the machine-level one is null or
                // empty.
                codPath = Environment.GetEnvironmentVariable("WELLETEC_COD_PATH");
            }

            // Never returns null; empty means the variable is set at neither level.
            return codPath ?? string.Empty;
        }
    }
}
