/*
 * Reads and writes agent settings kept under the "AgentSettings" section of a JSON file, one value
 * per call, with no in-memory copy of the file. There are two kinds of instance: a common one on
 * the shared agent.json, and a versioned one whose SetVersion moves ConfigPath into a Major.Minor
 * folder and whose AgentId comes from the common instance. Reads go through GetFromConfig and Get.
 * Writes go through SetToConfig, which re-reads the file, patches one property of the private
 * AgentSettings class by reflection and rewrites the whole file. Missing, blank or unparsable
 * files are recreated as an empty object.
 */
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Welletec.GARVANEX.DCTX;

public class AgentSettingsStorage
{
    public string IPAddress { get; set; } = string.Empty;

    /// <summary>
    /// Stays at this value until SetVersion runs; the common instance keeps it, so its version
    /// default and VersionConfigPath are based on 5.1.1.1.
    /// </summary>
    public Version AppVersion { get; set; } = new Version("5.1.1.1");

    public string ConfigPath { get; set; } = CommonConfigPath;

    /// <summary>
    /// Filled once at construction from NetworkFunctions and not changed afterwards.
    /// </summary>
    private string myName = NetworkFunctions.GetFQDN();

    public string MyName => myName;

    public string AgentName { get; set; } = NetworkFunctions.GetHostName();

    public int VersionMajor => AppVersion.Major;

    public int VersionMinor => AppVersion.Minor;

    bool? lowPriority = null;

    public bool LowPriority
    {
        get
        {
            // Read from the file on every get; the field only lets the setter skip writing a value
            // equal to the last one seen.
            string propValue = GetFromConfig(nameof(LowPriority), "false");
            lowPriority = propValue.Yes();
            return (bool)lowPriority;
        }
        set
        {
            if (value != lowPriority)
            {
                SetToConfig(nameof(LowPriority), value);
                lowPriority = value;
            }
        }
    }

    string envModeSimulation = string.Empty;

    /// <summary>How the agent is started (Program.StartProgram); "Agent" for a host agent.</summary>
    public string InstanceMode { get; set; } = "Agent";

    public string EnvironmentModeSimulation
    {
        get
        {
            // Re-read on every get; a stored empty value makes GetFromConfig log a warning and
            // write the empty default back on each read.
            envModeSimulation = GetFromConfig(nameof(EnvironmentModeSimulation), "");
            return envModeSimulation;
        }
        set
        {
            if (value != envModeSimulation)
            {
                SetToConfig(nameof(EnvironmentModeSimulation), value);
                envModeSimulation = value;
            }
        }
    }

    /// <summary>
    /// Guards the file read in GetJsonFromFile and the final write in SetToConfig, which are two
    /// separate lock sections.
    /// </summary>
    private object jsonLocker = new object();

    string agentId = "";

    public string AgentId
    {
        get
        {
            // The first read fills the field. The common instance takes the stored id or, when
            // none is stored, a new upper-case GUID that GetFromConfig persists. A versioned
            // instance copies the common id and writes it into its own file.
            if (agentId.Empty())
            {
                if (_common)
                {
                    agentId = GetFromConfig(nameof(AgentId), Guid.NewGuid().ToString("D").ToUpper());
                }
                else
                {
                    agentId = CommonStorage.AgentId;
                    SetToConfig(nameof(AgentId), agentId);
                }
            }
            return agentId;
        }
        set
        {
            // A null value is ignored. Otherwise a versioned instance first passes the id to the
            // common instance, which writes the common file, and then writes its own file.
            if (value is not null)
            {
                if (_common)
                {
                    SetToConfig(nameof(AgentId), value);
                }
                else
                {
                    CommonStorage.AgentId = value;
                    SetToConfig(nameof(AgentId), value);
                }

                agentId = value;
            }
        }
    }

    /// <summary>
    /// Получить настройку из хранилища
    /// </summary>
    /// <param name="propertyName"></param>
    /// <returns></returns>
    public string JustGet(string propertyName)
    {
        // Returns the raw stored value without the empty-value default of GetFromConfig. An
        // unknown property name or an unreadable file makes Get throw, which ends here as an empty
        // string.
        try
        {
            return Get(propertyName);
        }
        catch
        { }
        return string.Empty;
    }

    /// <summary>
    /// Установить настройки в хранилище
    /// </summary>
    /// <param name="propertyName"></param>
    /// <param name="value"></param>
    public void JustSet(string propertyName, string value)
    {
        try
        {
            // SetToConfig already logs its own errors. The value is a string, so it suits string
            // properties such as AgentId; a bool property rejects it inside SetToConfig.
            SetToConfig(propertyName, value);
        }
        catch
        { }
    }

    string monitorHost = "";

    public string MonitorHost
    {
        get
        {
            // The default "garvanex-monitor" is persisted when the key is missing; IPAddress is
            // resolved once, against port 7180, and only refreshed by the setter.
            if (monitorHost.Empty())
            {
                monitorHost = GetFromConfig(nameof(MonitorHost), "garvanex-monitor");
            }
            if (IPAddress.Empty())
            {
                IPAddress = NetworkFunctions.GetHostIPAddress(monitorHost, 7180);
            }

            return monitorHost;
        }
        set
        {
            if (value is not null)
            {
                SetToConfig(nameof(MonitorHost), value);
                monitorHost = value;
                // Re-resolved on every set, even when the host is unchanged.
                IPAddress = NetworkFunctions.GetHostIPAddress(monitorHost, 7180);
            }
        }
    }

    private string versionGARVANEX = "";

    public string VersionGARVANEX
    {
        get
        {
            if (versionGARVANEX.Empty())
            {
                versionGARVANEX = GetFromConfig(nameof(VersionGARVANEX), AppVersion?.ToString() ?? $"{VersionMajor}.{VersionMinor}");
            }
            return versionGARVANEX;
        }
        set
        {
            if (value is not null)
            {
                SetToConfig(nameof(VersionGARVANEX), value);
                versionGARVANEX = value;
            }
        }
    }

    public static string CommonConfigPath
    {
        get
        {
            // Shared by all versions; on Linux the folder names are lower case, and the file is
            // agent.json inside the product config folder.
            return Path.Combine(OperatingSystem.IsLinux() ?
                FileSystemFunctions.GetProductConfigPath("garvanex", "agent") :
                FileSystemFunctions.GetProductConfigPath("GARVANEX", "Agent"), "agent.json");
        }
    }

    public string VersionConfigPath
    {
        get
        {
            return Path.Combine(OperatingSystem.IsLinux() ?
                FileSystemFunctions.GetProductConfigPath("garvanex", $"{VersionMajor}.{VersionMinor}", "agent") :
                FileSystemFunctions.GetProductConfigPath("GARVANEX", $"{VersionMajor}.{VersionMinor}", "Agent"), "agent.json");
        }
    }

    /// <summary>
    /// ConfigPath must change before VersionGARVANEX is written, otherwise the version would be stored
    /// in the common file.
    /// </summary>
    public void SetVersion(Version appVersion)
    {
        AppVersion = appVersion;
        ConfigPath = VersionConfigPath;
        VersionGARVANEX = appVersion.ToString();
    }

    private readonly bool _common;

    private readonly AgentSettingsStorage CommonStorage;

    private ILogger? _logger;

    public AgentSettingsStorage(ILogger logger)
    {
        // Common instance: it serves as its own CommonStorage and keeps ConfigPath at
        // CommonConfigPath.
        _common = true;
        _logger = logger;
        CommonStorage = this;
    }

    public AgentSettingsStorage(ILogger logger, Version version, AgentSettingsStorage commonStorage)
    {
        // Versioned instance: SetVersion runs last, so its VersionGARVANEX write lands in the
        // versioned file.
        _common = false;
        _logger = logger;
        CommonStorage = commonStorage;
        SetVersion(version);
    }

    private string GetFromConfig(string propertyName, string defaultValue)
    {
        // Example: MonitorHost stored as an empty string comes back as "", so "garvanex-monitor"
        // is written and returned.
        string v = Get(propertyName);
        if (v.Empty())
        {
            if (_logger is not null)
            {
                CommonData.LogWarning(_logger, $"ВНИМАНИЕ!!!! Свойство {propertyName} не найдено, идет запись значения по умолчанию...");
            }
            v = defaultValue;
            SetToConfig(propertyName, v);
        }
        return v;
    }

    private string Get(string valuename)
    {
        try
        {
            // A read error from GetJsonFromFile reaches the outer catch, which logs it and
            // rethrows.
            JsonObject settingsFromFile = GetJsonFromFile(ConfigPath);
            string section = "AgentSettings";
            AgentSettings agentSettings;
            try
            {
                // The section is deserialized into the private AgentSettings class; keys absent
                // from the section take the class defaults, such as true for LowPriority.
                if (settingsFromFile.TryGetPropertyValue(section, out JsonNode? node))
                {
                    string? json = node?.ToString();
                    agentSettings = JsonSerializer.Deserialize<AgentSettings>(json ?? "");
                }
                else
                {
                    if (_logger is not null)
                    {
                        CommonData.LogWarning(_logger, $"Не найдена секция {section} в {ConfigPath}. Будет добавлена.");
                    }
                    agentSettings = new AgentSettings();
                    // With no section, only the requested property's class default is written,
                    // which creates the section; that same default is returned.
                    SetToConfig(valuename, agentSettings.GetType().GetProperty(valuename).GetValue(agentSettings));
                }
            }
            catch (Exception ex)
            {
                if (_logger is not null)
                {
                    _logger.LogException(ex);
                }
                // A malformed section is handled like a missing one: the default is written, and
                // SetToConfig then replaces the whole section with a fresh AgentSettings.
                agentSettings = new AgentSettings();
                SetToConfig(valuename, agentSettings.GetType().GetProperty(valuename).GetValue(agentSettings));
            }
            // GetProperty returns null for a name AgentSettings lacks; the call then throws here,
            // and the outer catch rethrows it.
            return agentSettings?.GetType().GetProperty(valuename).GetValue(agentSettings)?.ToString();
        }
        catch (Exception ex)
        {
            if (_logger is not null)
            {
                _logger.LogException(ex);
            }
            throw;
        }
    }

    private void SetToConfig(string valuename, object value)
    {
        try
        {
            // The file is re-read before each write so that the other properties and the top-level
            // keys outside the section are kept.
            JsonObject settingsFromFile = GetJsonFromFile(ConfigPath);
            if (settingsFromFile is not null)
            {
                string section = "AgentSettings";
                AgentSettings settings;
                // A missing, null or unparsable section starts from AgentSettings defaults, so
                // only that class's five properties survive a write to the section.
                if (settingsFromFile.TryGetPropertyValue(section, out JsonNode? node))
                {
                    if (node is not null)
                    {
                        try
                        {
                            settings = JsonSerializer.Deserialize<AgentSettings>(node.ToString() ?? "");
                        }
                        catch
                        {
                            settings = new AgentSettings();
                        }
                    }
                    else
                    {
                        settings = new AgentSettings();
                    }
                }
                else
                {
                    settings = new AgentSettings();
                }
                ChangeJsonValue(settingsFromFile, settings, section, valuename, value);

                // сериализуем в файл
                lock (jsonLocker)
                {
                    File.WriteAllText(ConfigPath, JsonSerializer.Serialize(settingsFromFile, new JsonSerializerOptions { WriteIndented = true }));
                }
            }
        }
        catch (Exception ex)
        {
            // Errors, including a value whose type does not match the AgentSettings property, are
            // only logged and never reach the caller.
            if (_logger is not null)
            {
                _logger.LogException(ex);
            }
        }
    }

    /// <summary>
    /// Чтение JSON из файла с обработкой ошибок и валидацией
    /// </summary>
    /// <param name="fileName">Путь к файлу</param>
    /// <returns>JsonObject или создает новый пустой при ошибках</returns>
    private JsonObject GetJsonFromFile(string fileName)
    {
        // A missing or blank file is recreated as "{}". Invalid JSON is backed up and then
        // recreated. A literal null document gives an empty object. Read errors are rethrown. Any
        // other failure returns an empty object without touching the file.
        lock (jsonLocker)
        {
            // Проверяем существование файла
            if (!File.Exists(fileName))
            {
                return CreateEmptyJsonFile(fileName);
            }

            string txtsettings;
            try
            {
                txtsettings = File.ReadAllText(fileName).TrimUndue();
            }
            catch (Exception ex)
            {
                if (_logger != null)
                    CommonData.LogError(_logger, $"Ошибка чтения файла {fileName}: {ex.Message}");
                throw;
            }

            // Проверяем, не пустой ли файл
            if (string.IsNullOrWhiteSpace(txtsettings))
            {
                if (_logger != null)
                    CommonData.LogWarning(_logger, $"GetJsonFromFile: Файл {fileName} пустой. Создаем новый.");
                return CreateEmptyJsonFile(fileName);
            }

            // Пытаемся десериализовать JSON
            try
            {
                var result = JsonSerializer.Deserialize<JsonObject>(txtsettings);
                return result ?? new JsonObject();
            }
            catch (JsonException jsonEx)
            {
                if (_logger != null)
                    CommonData.LogError(_logger, $"GetJsonFromFile: Ошибка десериализации JSON из файла {fileName}: {jsonEx.Message}");

                // Создаем резервную копию поврежденного файла
                CreateBackup(fileName, txtsettings);

                // Возвращаем новый пустой JsonObject
                return CreateEmptyJsonFile(fileName);
            }
            catch (Exception ex)
            {
                if (_logger != null)
                    CommonData.LogError(_logger, $"GetJsonFromFile: Неожиданная ошибка при обработке файла {fileName}: {ex.Message}");
                return new JsonObject();
            }
        }
    }

    /// <summary>
    /// Создает новый пустой файл JSON и возвращает пустой JsonObject
    /// </summary>
    /// <param name="filePath">Путь к файлу</param>
    /// <returns>Пустой JsonObject</returns>
    private JsonObject CreateEmptyJsonFile(string filePath)
    {
        try
        {
            // Создаем директорию, если она не существует
            var directory = Path.GetDirectoryName(filePath);
            // Creates missing parent folders so that the file can be written on a fresh host;
            // failures are logged and still return an empty object.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // Записываем пустой JSON объект
            File.WriteAllText(filePath, "{}");

            if (_logger != null)
                CommonData.LogWarning(_logger, $"Создан новый файл конфигурации: {filePath}");

            return new JsonObject();
        }
        catch (Exception ex)
        {
            if (_logger != null)
                CommonData.LogError(_logger, $"CreateEmptyJsonFile: Не удалось создать файл {filePath}: {ex.Message}");
            return new JsonObject();
        }
    }

    /// <summary>
    /// Создает резервную копию поврежденного файла
    /// </summary>
    /// <param name="originalFilePath">Путь к оригинальному файлу</param>
    /// <param name="content">Содержимое файла</param>
    private void CreateBackup(string originalFilePath, string content)
    {
        try
        {
            // The name uses local time to the second, so two backups of one file within the same
            // second overwrite each other.
            var backupPath = $"{originalFilePath}.backup.{DateTime.Now:yyyyMMddHHmmss}";
            File.WriteAllText(backupPath, content);

            if (_logger != null)
                CommonData.LogWarning(_logger, $"CreateBackup: Создан бэкап поврежденного файла конфигурации: {backupPath}");
        }
        catch (Exception ex)
        {
            if (_logger != null)
                CommonData.LogError(_logger, $"Не удалось создать бэкап файла {originalFilePath}: {ex.Message}");
        }
    }

    /// <summary>
    /// The value must fit the property's type for reflection's SetValue; the section is then
    /// replaced by the reserialized object.
    /// </summary>
    private void ChangeJsonValue(JsonObject jObject, AgentSettings settings, string section, string valuename, object value)
    {
        // меняем значение в объекте
        settings.GetType().GetProperty(valuename).SetValue(settings, value);
        // записываем преобразованные данные
        jObject[section] = JsonNode.Parse(JsonSerializer.Serialize(settings));
    }

    /// <summary>
    /// Property names here are the keys that callers pass as strings or through nameof, and
    /// reflection in Get and ChangeJsonValue needs them to match exactly.
    /// </summary>
    private class AgentSettings
    {
        public string VersionGARVANEX { get; set; } = string.Empty;
        public string AgentId { get; set; } = string.Empty;
        public string MonitorHost { get; set; } = string.Empty;
        public bool LowPriority { get; set; } = true;
        public string EnvironmentModeSimulation { get; set; } = string.Empty;
    }
}
