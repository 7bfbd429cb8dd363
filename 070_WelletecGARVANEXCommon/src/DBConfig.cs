/*
 * Locates, seeds and checks the server settings file, then migrates its version stamp and database
 * password. GetConfigFolder picks a folder for the running major.minor and, when it exists, the
 * folder of the previous minor. GetConfigPath turns those into a ServerSettings.json path, copying
 * the previous version's file or a template when none exists. ValidateSettingsJson gathers every
 * failed check into one message. FixConfig runs in a fixed order: version check, then key
 * generation, then password handling, with CommonData flags from the first two steps deciding how
 * the password is re-encoded.
 */
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Welletec.GARVANEX.Common;

public static class DBConfig
{
    /// <summary>
    /// Returns a settings file path and a message. Whenever the settings file cannot be provided,
    /// the path falls back to startSettingsPath so the caller still has a file to read. The lookup
    /// order is the existing configFolderPath/settings/ServerSettings.json, then a copy of the
    /// previous version's file, then a copy of the template.
    /// </summary>
    public static async Task<(string config_path, string msg)> GetConfigPath(string configFolderPath, string prevConfigPath, string startSettingsPath, string envMode)
    {
        string[] parts = new string[] { configFolderPath, "settings" };
        string msg = String.Empty;
        (string? path, string? msg) tpl = await CommonFunc.CreateCombinePath(parts);
        string? configPath = tpl.path;
        // An empty path from CreateCombinePath means the settings folder is not available. The
        // caller gets tpl.msg here, not the longer logged text.
        if (configPath.Empty())
        {
            msg = $"Не удается создать каталог настроек {Path.Combine(parts)}: {tpl.msg} => будет использоваться {startSettingsPath}";
            CommonData.LogError(msg);
            return (startSettingsPath, tpl.msg);
        }

        string fileName = "ServerSettings.json";
        configPath = Path.Combine(configPath, fileName);
        if (!File.Exists(configPath))
        {
            CommonData.LogInfo("Не найден файл настроек " + configPath);

            // prevConfigPath is a version folder, and settings/ServerSettings.json is appended to
            // match the layout under configFolderPath. An empty value skips this step;
            // GetConfigFolder's prev_path is empty when no previous folder exists.
            if (!String.IsNullOrEmpty(prevConfigPath))
            {
                prevConfigPath = Path.Combine(prevConfigPath, "settings", fileName);
                if (File.Exists(prevConfigPath))
                {
                    CommonData.LogInfo("Будет скопирован файл настроек предыдущей версии " + prevConfigPath);
                    try
                    {
                        // A failed copy is only printed, and control falls through to the template
                        // copy. As a result, msg can still hold this error text even when the
                        // method finally returns a good copied path.
                        File.Copy(prevConfigPath, configPath, true);
                        return (configPath, msg);
                    }
                    catch (Exception exCopy)
                    {
                        msg = $"Не удается скопировать файл настроек предыдущей версии {prevConfigPath} в целевую директорию {configPath} \r\n{exCopy.Message}";
                        Console.WriteLine(msg);
                    }
                }
            }

            // копируем файл настроек из каталога с dll
            if (!File.Exists(startSettingsPath))
            {
                // With no template there is nothing to seed from, so the template path itself is
                // returned together with the error, even though that file does not exist.
                msg = "Не удается найти шаблон файла настроек " + startSettingsPath;
                Console.WriteLine(msg);
                return (startSettingsPath, msg);
            }
            try
            {
                File.Copy(startSettingsPath, configPath, true);
            }
            catch (Exception exCopy)
            {
                msg = $"Не удается скопировать файл настроек {startSettingsPath} в целевую директорию {configPath} \r\n{exCopy.Message}";
                return (startSettingsPath, msg);
            }

            // Re-checks the target after a copy that raised no exception; a missing file still
            // leads to the template fallback.
            if (!File.Exists(configPath))
            {
                msg = "Не удается скопировать файл настроек " + startSettingsPath + " в целевую директорию " + configPath;
                return (startSettingsPath, msg);
            }
        }
        // Reached both when the file already existed and after a successful copy.
        return (configPath, msg);
    }
    /// <summary>
    /// Builds the settings folder for the running major.minor, e.g. version 5.2 gives .../GARVANEX/5.2
    /// and prev_path .../GARVANEX/5.1.
    /// </summary>
    public static async Task<(string? config_path, string prev_path, string msg)> GetConfigFolder(Version? appVersion)
    {
        string[] parts;
        bool isLinux = OperatingSystem.IsLinux();
        string prev_path;

        // A null version defaults to 5.1, so prev_path then points at a 5.0 folder. The previous
        // folder always uses minor - 1 under the same major.
        int major = appVersion?.Major ?? 5;
        int minor = appVersion?.Minor ?? 1;
        if (isLinux)
        {
            parts = new string[] { "/etc", "welletec", "garvanex", $"{major}.{minor}" };
            prev_path = Path.Combine("/etc", "welletec", "garvanex", $"{major}.{minor - 1}");
        }
        else
        {
            // The common application data folder is the base; the system drive's root plus
            // ProgramData is only a fallback.
            string? windowDisk = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.System)) ?? "C:";
            string s = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) ?? Path.Combine(windowDisk, "ProgramData");
            parts = new string[] { s, "WELLETEC", "GARVANEX", $"{major}.{minor}" };
            prev_path = Path.Combine(s, "WELLETEC", "GARVANEX", $"{major}.{minor - 1}");
        }
        // A missing previous folder becomes an empty string, which GetConfigPath treats as having
        // no previous version.
        if (!Path.Exists(prev_path))
            prev_path = "";

        (string? path, string? msg) tpl = await CommonFunc.CreateCombinePath(parts);
        string? configPath = tpl.path;
        // On success the message is empty. Otherwise config_path may be empty and the message
        // comes from CreateCombinePath.
        if (!configPath.Empty())
        {
            return (configPath, prev_path, String.Empty);
        }
        return (configPath, prev_path, tpl.msg);
    }
    /// <summary>
    /// Creates the file, or truncates an existing one to zero length, and reports whether it exists
    /// afterwards. On Windows it also adds an allow rule that gives the world SID full control. Any
    /// error there is only logged, so the result can be true even when the ACL step failed. Every
    /// non-Windows OS is handled by BashUtils.
    /// </summary>
    public static async Task<bool> CreateEmptyFile(string path)
    {
        if (OperatingSystem.IsWindows())
        {
            try
            {
                File.WriteAllText(path, String.Empty);
                if (File.Exists(path))
                {
                    FileInfo fi = new(path);
                    var fileSecurity = fi.GetAccessControl();
                    fileSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null)
                       , FileSystemRights.FullControl, AccessControlType.Allow));
                    fi.SetAccessControl(fileSecurity);
                }
            }
            catch (Exception ex)
            {
                CommonData.LogError($"CreateEmptyFile ({path}) error: {ex}");
            }
        }
        else // linux
        {
            await BashUtils.CreateEmptyFile(path);
        }
        return File.Exists(path);
    }
    /// <summary>
    /// Checks one settings file and returns (isValid, messages). Checking does not stop at the
    /// first problem: each failure appends a line that starts with \n. The final Trim strips the
    /// leading and trailing line breaks, so a single error comes back without a blank first line.
    /// Read, parse and type errors land in the catch and mark the result invalid.
    /// </summary>
    public static async Task<(bool, string)> ValidateSettingsJson(string configPath, bool needKestrel)
    {
        FileInfo fileInfo = new(configPath);
        string path = fileInfo.FullName;

        bool isValid = true;
        string errorMessage = "";

        try
        {
            string jsonString = File.ReadAllText(path);
            // A JSON literal null deserializes to null despite the ! and takes the unreadable-file
            // branch. A root that is not an object throws and is caught below.
            var jsonNode = JsonSerializer.Deserialize<JsonObject>(jsonString)!;

            if (jsonNode != null)
            {
                JsonNode? sectionNode,innerNode;
                if (needKestrel)
                {
                    if ((jsonNode.TryGetPropertyValue("Kestrel", out sectionNode) && sectionNode != null))
                    {
                        innerNode = CommonFunc.GetNode(sectionNode, "Endpoints:Http:Url");
                        if (innerNode != null)
                        {
                            string value = innerNode.ToString().Trim();
                            if (!value.StartsWith("http://0.0.0.0:"))
                            {
                                isValid = false;
                                errorMessage += $"\nНекорректное значение({value}): узел Endpoints:Http:Url секции Kestrel";
                            }
                        }
                        else
                        {
                            isValid = false;
                            errorMessage += "\nНе найден узел Endpoints:Http:Url секции Kestrel";
                        }
                    }
                    else
                    {
                        isValid = false;
                        errorMessage += "\nНе найдена секция Kestrel";
                    }
                }

                if (jsonNode.TryGetPropertyValue("PostgresSettings", out sectionNode) && sectionNode != null)
                {
                    innerNode = sectionNode["Port"];
                    if (innerNode == null)
                    {
                        isValid = false;
                        errorMessage += "\nНе найден узел Port секции PostgresSettings";
                    }
                    else
                    {
                        // An empty Port passes; the PostgresSettings.Port setter maps an empty
                        // value to DefaultPort.
                        string value = innerNode.ToString().Trim();
                        if (!value.Empty())
                        {
                            // More than five characters fails before parsing.
                            if (value.Length > 5)
                            {
                                isValid = false;
                                errorMessage += $"\nНекорректное значение({value}): узел Port секции PostgresSettings";
                            }
                            else
                            {
                                int port;
                                // For example, 54a2 fails here. Any integer text of five
                                // characters or fewer passes, because there is no range check.
                                if (!int.TryParse(value, out port))
                                {
                                    isValid = false;
                                    errorMessage += $"\nНекорректное значение({value}): узел Port секции PostgresSettings";
                                }
                            }
                        }
                    }

                    innerNode = sectionNode["Host"];
                    if (innerNode == null)
                    {
                        isValid = false;
                        errorMessage += "\nНе найден узел Host секции PostgresSettings";
                    }
                    else
                    {
                        string value = innerNode.ToString().Trim();
                        // An empty Host adds a message but leaves isValid unchanged, so an empty
                        // Host on its own does not fail validation.
                        if (value.Empty())
                        {
                            errorMessage += "\nНе задано значение: узел Host секции PostgresSettings";
                        }
                        else
                        if (value.ContainsAny(new string[] { ",", "\"", "'", ";" }))
                        {
                            isValid = false;
                            errorMessage += $"\nНекорректное значение({value}): узел Host секции PostgresSettings";
                        }
                    }

                    innerNode = sectionNode["Database"];
                    if (innerNode == null)
                    {
                        isValid = false;
                        errorMessage += "\nНе найден узел Database секции PostgresSettings";
                    }
                    else
                    {
                        string value = innerNode.ToString().Trim();
                        // Database, Password and MonitorHost may be empty. Only comma, double
                        // quote, single quote and semicolon are rejected in their values.
                        if (!value.Empty() && value.ContainsAny(new string[] { ",", "\"", "'", ";" }))
                        {
                            isValid = false;
                            errorMessage += $"\nНекорректное значение({value}): узел Database секции PostgresSettings";
                        }
                    }

                    innerNode = sectionNode["Password"];
                    if (innerNode == null)
                    {
                        isValid = false;
                        errorMessage += "\nНе найден узел Password секции PostgresSettings";
                    }
                    else
                    {
                        string value = innerNode.ToString().Trim();
                        if (!value.Empty() && value.ContainsAny(new string[] { ",", "\"", "'", ";" }))
                        {
                            isValid = false;
                            errorMessage += $"\nНекорректное значение({value}): узел Password секции PostgresSettings";
                        }
                    }

                    // EncryptedPassword is checked for presence only; its value, even an empty
                    // one, is not examined.
                    innerNode = sectionNode["EncryptedPassword"];
                    if (innerNode == null)
                    {
                        isValid = false;
                        errorMessage += "\nНе найден узел EncryptedPassword секции PostgresSettings";
                    }
                }
                else
                {
                    isValid = false;
                    errorMessage += "\nНе найдена секция PostgresSettings";
                }

                // DetailedErrors is looked up at the root of the file, not inside a section.
                innerNode = jsonNode["DetailedErrors"];
                if (innerNode == null)
                {
                    isValid = false;
                    errorMessage += "\nНе найден узел DetailedErrors";
                }

                if (jsonNode.TryGetPropertyValue("ConsoleSettings", out sectionNode) && sectionNode != null)
                {
                    innerNode = sectionNode["MonitorHost"];
                    if (innerNode == null)
                    {
                        isValid = false;
                        errorMessage += "\nНе найдена секция ConsoleSettings:MonitorHost";
                    }
                    else
                    {
                        string value = innerNode.ToString().Trim();
                        if (!value.Empty() && value.ContainsAny(new string[] { ",", "\"", "'", ";" }))
                        {
                            isValid = false;
                            errorMessage += $"\nНекорректное значение({value}): узел MonitorHost секции ConsoleSettings";
                        }
                    }
                }
                else
                {
                    isValid = false;
                    errorMessage += "\nНе найдена секция ConsoleSettings";
                }

                // MonitorSettings only has to exist with a non-null value; its contents are not
                // checked.
                if (!jsonNode.TryGetPropertyValue("MonitorSettings", out sectionNode) || sectionNode == null)
                {
                    isValid = false;
                    errorMessage += "\nНе найдена секция <MonitorSettings>";
                }
            }
            else
            {
                isValid = false;
                errorMessage += "\nНе удается прочитать файл конфигурации. Возможно, файл поврежден или некорректно отредактирован.";
            }
        }
        catch (Exception e)
        {
            isValid = false;
            errorMessage += "\nОшибка чтения файла конфигурации: " + e.Message;
        }

        return (isValid, errorMessage.Trim(new char[] { '\n', '\r' }));
    }
    /// <summary>
    /// Brings the settings file in line with the running version, then normalizes the stored
    /// database password. The order matters: VersionUp511 is set in the version step and NewKey
    /// right after it, and both flags control the re-encryption below.
    /// </summary>
    public static void FixConfig<T>(string configPath, string sectionName) where T : AppSettings, new()
    {
        CommonData.LogWarning($"FixConfig {sectionName} {typeof(T).Name} {configPath}");
        // Проверка версии предыдущей и перекодирование шифра
        var appSettingsOptions = new JsonSectionService<T>(sectionName, configPath, null);

        var tplApp = appSettingsOptions.Read();
        T? appSettings;
        // A section that is missing or cannot be read is replaced by a fresh T, and processing
        // continues as usual.
        if (tplApp.value == null)
        {
            appSettings = new T();
            CommonData.LogWarning("No reading config appSettings => new");
        }
        else
        {
            appSettings = tplApp.value;
            CommonData.LogWarning($"Config AppSettings: {appSettings}");
        }

        try
        {
            // оценка версии из конфигурации
            string? str = appSettings.Version;
            // Version text that is empty or cannot be parsed counts as 5.1. new Version needs two
            // to four numeric parts, so "5" throws, is logged, and 5.1 is kept.
            Version? prevVersion = new Version(5, 1);
            if (!String.IsNullOrEmpty(str))
            {
                try
                {
                    prevVersion = new Version(str);
                }
                catch (Exception ex)
                {
                    CommonData.LogError($"Не удалось определить номер версии из строки {str}: {ex.Message}");
                }
            }
            CommonData.LogWarning($"FixConfig: Предыдущая версия: {prevVersion}");
            // Nothing is written when the versions match, and VersionUp511 then keeps whatever
            // value CommonData already holds.
            if (prevVersion != CommonData.AppVersion)
            {
                CommonData.LogWarning($"Предыдущая версия: {prevVersion}");
                CommonData.LogWarning($"Выполнен переход с версии {prevVersion} на версию {CommonData.AppVersion}");

                CommonData.VersionUp511 = prevVersion <= new Version(5, 1, 1, 99) && CommonData.AppVersion > prevVersion;

                // записываем новую версию и время запуска
                appSettings.Version = CommonData.AppVersion.ToString();
                // The stamp is local time in the form day:month:two-digit-year hours:minutes.
                appSettings.VersionStart = DateTime.Now.ToString("dd:MM:yy HH:mm");

                appSettingsOptions.Write(appSettings);
            }
        }
        catch (Exception ex)
        {
            // An error in the version step is logged, and key generation and password handling
            // still run.
            CommonData.LogError($"FixConfig error: {ex.Message}");
        }
        // генерация нового ключа

        CommonData.NewKey = Crypt.SimpleCrypt.GetKeys();

        // The PostgresSettings section is read again from the same file, after any version write
        // above.
        var dbOptions = new JsonSectionService<PostgresSettings>("PostgresSettings", configPath, null);
       
        var tplDB = dbOptions.Read();

        if (tplDB.value != null)
        {
            PostgresSettings dbSettings = tplDB.value; 
            string encryptedPassword = dbSettings.EncryptedPassword;
            string password = dbSettings.Password;

            // The plain-text password is handled first and ends the method. The recode branch
            // below therefore runs only when Password is empty.
            bool reEncryptForV52 = CommonData.NewKey && CommonData.VersionUp511;

            // выполняем кодирование пароля, если задано в настройках. Пароль после этого обнуляем
            if (!String.IsNullOrEmpty(password))
            {
                dbSettings.EncryptedPassword = Crypt.SimpleCrypt.Encrypt(password, reEncryptForV52);
                dbSettings.Password = "";

                dbOptions.Write(dbSettings);
                CommonData.LogWarning("Выполнено кодирование пароля подключения к БД");
                return;
            }

            // Recode path: decrypt with the flag true, then encrypt again with false and clear
            // Password. A failed decrypt is logged and writes nothing, and an empty decrypted
            // value also writes nothing.
            if (CommonData.VersionUp511 && CommonData.NewKey && !String.IsNullOrEmpty(encryptedPassword))
            {
                var result = Crypt.SimpleCrypt.Decrypt(encryptedPassword, "FixConfig.Recode", true);
                if (result.decryptedFlag)
                {
                    password = result.value;
                    if (!String.IsNullOrEmpty(password))
                    {
                        dbSettings.EncryptedPassword = Crypt.SimpleCrypt.Encrypt(password, false);
                        dbSettings.Password = "";

                        dbOptions.Write(dbSettings);
                        CommonData.LogWarning("Выполнено перекодирование пароля подключения к БД в связи с переходом на v.5.2");
                        return;
                    }
                }
                else
                    CommonData.LogError("Не выполнено перекодирование пароля подключения к БД в связи с переходом на v.5.2 - не удалось декодировать пароль.");
            }
        }
        else
        {
            // A section that cannot be read is only logged; the file is left as it is.
            CommonData.LogErrorPlus("Не удалось прочитать настройки подключения к БД из файла конфигурации " + configPath + ". Возможно, файл поврежден.");
        }
    }

    public static string WebRootPath { get; set; } = "";
}
