using Welletec.Common.Web.Server.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using Welletec;
using System.Text;

namespace Welletec.Common.Web.Server.Configuration;

/// <summary>
/// Обновляет конфигурацию сервера.
/// </summary>
internal static class ConfigurationUpdater
{
    /// <summary>
    /// Обновляет конфигурацию.
    /// </summary>
    /// <exception cref="InvalidOperationException">
    /// - Не удалось сформировать необходимые файлы конфигурации приложения.<br />
    /// - Не удалось обновить конфигурационный файл.</exception>
    public static void Update()
    {
        // Each stage is wrapped separately so the message shows which stage failed; the original
        // exception is kept as the inner one.
        try
        {
            EnsureFiles();
        }
        catch (Exception exc)
        {
            throw new InvalidOperationException("Не удалось сформировать набор конфигурационных файлов.", exc);
        }

        try
        {
            UpdateFiles();
        }
        catch (Exception exc)
        {
            throw new InvalidOperationException("Не удалось обновить набор конфигурационных файлов.", exc);
        }
    }

    /// <summary>
    /// Проверяет наличие требуемых файлов конфигурации.
    /// </summary>
    /// <exception cref="InvalidOperationException">
    /// - Не удалось создать файл конфигурации сервера.<br />
    /// - Не удалось создать файл настроек сервера.
    /// </exception>
    private static void EnsureFiles()
    {
        var dirInfo = ConfigurationFiles.ServerConfig.DirectoryName!;
        if (!Directory.Exists(dirInfo))
        {
            Directory.CreateDirectory(dirInfo);
        }

        if (!ConfigurationFiles.ServerConfig.Exists)
        {
            // FileInfo caches its state, so Refresh is needed before Exists reflects the newly
            // created file.
            CreateFileBySource(ConfigurationFiles.ServerConfig.FullName, ConfigurationFiles.CONFIG_FILE_NAME);
            ConfigurationFiles.ServerConfig.Refresh();
            if (!ConfigurationFiles.ServerConfig.Exists)
            {
                throw new InvalidOperationException("Не удалось создать файл с настройками сервера.");
            }
        }

        if (!ConfigurationFiles.ServerSettings.Exists)
        {
            CreateFileBySource(ConfigurationFiles.ServerSettings.FullName, ConfigurationFiles.SETTINGS_FILE_NAME);
            ConfigurationFiles.ServerSettings.Refresh();

            // With no settings file under its own name, the generic appsettings.json is used as
            // the source.
            if (!ConfigurationFiles.ServerSettings.Exists)
            {
                CreateFileBySource(ConfigurationFiles.ServerSettings.FullName, "appsettings.json");
            }

            ConfigurationFiles.ServerSettings.Refresh();
            if (!ConfigurationFiles.ServerSettings.Exists)
            {
                throw new InvalidOperationException("Не удалось создать файл с параметрами сервера.");
            }
        }
    }

    /// <summary>
    /// Обновляет конфигурацию, если необходимо.
    /// </summary>
    /// <exception cref="InvalidOperationException">
    /// - Не удалось прочитать файл с настройками сервера.<br />
    /// - Не удалось прочитать базовый конфигурационный файл.<br />
    /// - Структура настроек сервера не соответствует ожидаемой.
    /// </exception>
    private static void UpdateFiles()
    {
        var text = File.ReadAllText(ConfigurationFiles.ServerConfig.FullName);
        var configJson = JsonNode.Parse(text)?.AsObject();
        if (configJson == null)
        {
            throw new InvalidOperationException($"Не удалось прочитать файл '{ConfigurationFiles.ServerConfig.FullName}'.");
        }

        VersionInfo version = default;
        // Version detection: an explicit "version" string wins; without one, the presence of both
        // validationRules and integration marks the 2.4 initial format; otherwise the version
        // stays default, meaning the oldest format.
        var versionValue = configJson["version"]?.AsValue().GetValue<string>();
        if (versionValue != null)
        {
            version = VersionInfo.Parse(versionValue);
        }
        else if (configJson["security"]?["validationRules"] != null && configJson["integration"] != null)
        {
            version = Versions.Release24Initial;
        }

        // Already current: nothing is read or written.
        if (version.CompareTo(Versions.Current) == 0)
        {
            return;
        }

        // The base file is resolved against the application base directory.
        text = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationFiles.CONFIG_FILE_NAME));
        var baseConfigJson = JsonNode.Parse(text)?.AsObject();
        if (baseConfigJson == null)
        {
            throw new InvalidOperationException($"Не удалось прочитать файл '{ConfigurationFiles.CONFIG_FILE_NAME}'.");
        }

        // Each step calls the next one, so entering at the detected version applies every later
        // step exactly once, in order.
        if (version.CompareTo(default(VersionInfo)) == 0) UpdateConfigFrom23300(configJson, baseConfigJson);
        else if (version.CompareTo(Versions.Release24Initial) == 0) UpdateConfigFrom24000(configJson, baseConfigJson);
        else if (version.CompareTo(Versions.Release24Version) == 0) UpdateConfigFrom24001(configJson, baseConfigJson);

        // A copy, so the shared options stay unchanged; the reflection-based resolver lets
        // JsonNode be serialized with these options.
        var opts = new JsonSerializerOptions(Globals.ConfigJsonSerializerOptions)
        {
            TypeInfoResolver = new System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver()
        };

        File.WriteAllText(ConfigurationFiles.ServerConfig.FullName, configJson.ToJsonString(opts), Encoding.UTF8);
    }

    /// <summary>
    /// Создает файл назначения, основываясь на файле источника.
    /// </summary>
    /// <param name="targetPath">Файл назначения.</param>
    /// <param name="fileName">Файл источника.</param>
    /// <remarks>
    /// Если файл "Welletec.Server.AdministrationProgram.cod" не существует, попытается найти файл-источник в директории продукта.
    /// </remarks>
    private static void CreateFileBySource(string targetPath, string fileName)
    {
        // попытаемся найти файл сначала в директории конфигурации Administrator2015.cod, 
        // в противном случае попытаемся найти файл в директории продукта
        var codPath = Globals.GetCodPath();
        if (!string.IsNullOrEmpty(codPath))
        {
            var codConfigPath = Path.Combine(codPath, fileName);
            if (File.Exists(codConfigPath))
            {
                // A move, not a copy: the file in the legacy directory is consumed, so it can
                // serve as the source only once.
                File.Move(codConfigPath, targetPath);
                return;
            }
        }

        var productConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
        // If neither source exists, nothing is created; the caller detects this through Exists.
        if (File.Exists(productConfigPath))
        {
            File.Copy(productConfigPath, targetPath);
        }
    }

    /// <summary>
    /// Добавляет к файлу конфигурации сервера настройки версии 2.4.
    /// </summary>
    /// <param name="configJson">Конфигурационный файл в формате JSON.</param>
    /// <param name="baseConfigJson">Базовый конфигурационный файл в формате JSON.</param>
    private static void UpdateConfigFrom23300(JsonObject configJson, JsonObject baseConfigJson)
    {
        var securityJson = configJson["security"]?.AsObject();
        if (securityJson == null)
        {
            throw new InvalidOperationException("Структура настроек сервера не соответствует ожидаемой.");
        }

        var passwordJson = securityJson["superUserPassword"]?.AsValue();
        // The password must be a plain string here; it is replaced in place by its hash, and this
        // step runs only for the oldest format, so a stored hash is never hashed again.
        if (passwordJson == null || passwordJson.GetValueKind() != JsonValueKind.String)
        {
            throw new InvalidOperationException("Структура настроек сервера не соответствует ожидаемой.");
        }

        passwordJson.ReplaceWith(PasswordHashGenerator.Create(passwordJson.GetValue<string>()));

        // JsonObject.Add throws if the key already exists; a node can have only one parent, hence
        // DeepClone from the base file.
        securityJson.Add("validationRules", baseConfigJson["security"]!["validationRules"]!.DeepClone());
        configJson.Add("integration", baseConfigJson["integration"]!.DeepClone());

        UpdateConfigFrom24000(configJson, baseConfigJson);
    }

    /// <summary>
    /// Добавляет к файлу конфигурации сервера настройки версии 2.4 с поправками.
    /// </summary>
    /// <param name="configJson">Конфигурационный файл в формате JSON.</param>
    /// <param name="baseConfigJson">Базовый конфигурационный файл в формате JSON.</param>
    private static void UpdateConfigFrom24000(JsonObject configJson, JsonObject baseConfigJson)
    {
        // Add throws if "version" is already present; the formats that reach this step have no
        // version property.
        configJson.Add("version", Versions.Release24Version.ToString("{Major}.{Minor}.{ServicePack}.{Build}"));

        UpdateConfigFrom24001(configJson, baseConfigJson);
    }

    /// <summary>
    /// Добавляет к файлу конфигурации сервера настройки версии 2.4.1.
    /// </summary>
    /// <param name="configJson">Конфигурационный файл в формате JSON.</param>
    /// <param name="baseConfigJson">Базовый конфигурационный файл в формате JSON.</param>
    private static void UpdateConfigFrom24001(JsonObject configJson, JsonObject baseConfigJson)
    {
        var securityJson = configJson["security"]?.AsObject();
        if (securityJson == null)
        {
            throw new InvalidOperationException("Структура настроек сервера не соответствует ожидаемой.");
        }

        // The base password rules are added first, then overridden by any legacy value below.
        securityJson.Add("passwords", baseConfigJson["security"]!["passwords"]!.DeepClone());

        // Example: a legacy minimumPasswordLength of 8 becomes passwords.minimumLength = 8, and
        // the old key is removed.
        var minimumPasswordLength = securityJson["minimumPasswordLength"]?.AsValue();
        if (minimumPasswordLength != null)
        {
            var passwordsJson = securityJson["passwords"]?.AsObject();
            if (passwordsJson != null)
            {
                passwordsJson["minimumLength"] = minimumPasswordLength.DeepClone();
            }

            securityJson.Remove("minimumPasswordLength");
        }

        // Every path that reaches this step has a string version, either read from the file or
        // added by the previous step.
        var versionJson = configJson["version"]?.AsValue();
        if (versionJson == null || versionJson.GetValueKind() != JsonValueKind.String)
        {
            throw new InvalidOperationException("Структура настроек сервера не соответствует ожидаемой.");
        }

        versionJson.ReplaceWith(Versions.Release241Passwords.ToString("{Major}.{Minor}.{ServicePack}.{Build}"));
    }
}
