using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoUtility.Models.Helpers;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;
using Path = System.IO.Path;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models
{
    /// <summary>
    /// Настройки службы.
    /// Чтение и сохранение настроек в файл.
    /// Сохранение уникальных данных в xml.
    /// Резервное копирование файла конфигурации.
    /// Применение резервной копии настроек.
    /// </summary>
    [Serializable]
    public class ServiceSettings
    {

        private const string SETTINGS_SUBDIR = "Settings";
        private const string BACKUP_FILE_NAME = "ConfigureBackup";
        private const string ANY_DATA_FILE_NAME = "AnyData";
        private const string ZIP_FILE_DIRECTORY = "ZipPackage";

        private ILogger? _logger;
        private ILoggerFactory? _loggerFactory;
        private AppSettingsDocument? _appSettingsDocument;
        private AnyData? _anyData;
        private string _filePath;
        private bool _isReadSettingError;


        // Значения по умолчанию
        private static string _defPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "WELLETEC", "GARVANEX", "WinRepoService");
        /// <summary>
        /// The backup lives in the Settings directory, not next to the configuration file.
        /// </summary>
        private static string BackupFileName => Path.Combine(SettingsPath, BACKUP_FILE_NAME);
        private static string AnyDataFilePath => Path.Combine(SettingsPath, ANY_DATA_FILE_NAME);

        #region FilePaths
        /// <summary>
        /// Директория для временного хранения пакетов
        /// </summary>
        public static string ZipPackagePath
        {
            // The directory is created on every read, so callers can write to the returned path at
            // once.
            get
            {
                string path = Path.Combine(_defPath, ZIP_FILE_DIRECTORY);
                CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Директория для настроек в папке ProgramData
        /// </summary>
        public static string SettingsPath =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        "WELLETEC", "GARVANEX", "WinRepoService", SETTINGS_SUBDIR);
        
        /// <summary>
        /// Директория для сертификатов
        /// </summary>
        public static string CertificatesPath =>
           Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                       "WELLETEC", "GARVANEX", "WinRepoService", SETTINGS_SUBDIR, "Certificates");
        #endregion

        #region Properties

        /// <summary>
        /// Новая установка, возвращает истину, если в файле конфигурации задано значение NewInstallation.
        /// </summary>
        public bool IsNewInstallation { get; set; }

        /// <summary>
        /// Директория для временного хранения пакетов
        /// </summary>
        public string UploadPath { get; set; } = string.Empty;

        /// <summary>
        /// Кэшфайл для пользователей (Users.json).
        /// Содержит timestamp последнего файла в таблице Users.
        /// </summary>
        public string UserCash { get; set; } = string.Empty;
        
        /// <summary>
        /// Кэшфайл для репозиториев (Repos.json).
        /// Содержит timestamp последнего файла в таблице Приложений.
        /// </summary>      
        public string RepoCash { get; set; } = string.Empty;

        /// <summary>
        /// Максимальное количество попыток неудачного входа, после которого сбрасываются настройки службы. 
        /// Больше нуля в конфигурации увказывать не рекомендуется, поскольку теоретическими это значит, что при последующих неудачных входах настройки
        /// могут быть сброшены. 
        /// Сброс настроек очистит Xml файл (ANY_DATA_FILE_NAME), и при появлении доступа к сервису, будет принудительный сброс настроек. 
        /// </summary>
        public int MaxFailedCountToResetSetting { get; set; }

        /// <summary>
        /// Использоватть ли аутентификацию.
        /// </summary>
        public string RepoAuthentication { get; set; } = string.Empty;

        /// <summary>
        /// Период существования сессии
        /// </summary>
        public string ExpireTimeSpan { get; set; } = string.Empty;

        /// <summary>
        /// Разрешенные домены, используется CORS.
        /// Формат: домены через запятую, можно использовать "*" для всех доменов. 
        /// </summary>
        public string AllowedDomains { get; set;  } = string.Empty;
        
        /// <summary>
        /// Используется CORS
        /// </summary>
        public string UseCORS { get; set; } = string.Empty;

        /// <summary>
        /// Включен HTTPS
        /// </summary>
        public string UseHTTPS { get; set; } = string.Empty;

        /// <summary>
        /// Порт HTTP
        /// </summary>
        public string PortHTTP { get; set; } = string.Empty;

        /// <summary>
        /// Порт HTTPS
        /// </summary>
        public string PortHTTPS { get; set; } = string.Empty;

        /// <summary>
        /// Пароль на сертификат (сертификат может храниться отдельно и иметь пароль на себя, но генерируемый сами файлы, пароля не имеют).
        /// Если сертификат храниться отдельно, он может иметь пароль, который должен быть указан в файле настроек. 
        /// Для генерируемых сертификатов можно явно указать пароль, а можно не указывать, что тоже работает.
        /// </summary>
        public string CertFilePass { get; set; } = string.Empty;

        /// <summary>
        /// Сертификат для использования в HTTPS. 
        /// </summary>
        public string CertFilePath
        {
            get { return _certFilePath; }
            set
            {
                // Assigning a different path, or an empty one, deletes the file at the previous
                // path. Reassigning the same non-empty path keeps the file. The first assignment
                // in Init finds no previous file, because the field starts empty.
                if (string.IsNullOrEmpty(value) || value != _certFilePath)
                {
                    RemoveCertFile(_certFilePath);
                }
                _certFilePath = value;
            }
        }
        private string _certFilePath = string.Empty;
        
        /// <summary>
        /// Ключ, только для PEM файлов (сертификат + ключ имениющиеся в распоряжении)  
        /// </summary>
        public string CertFileKeyPath 
        { 
            get { return _certFilePathKey; }
            set { 
                // Same rule as CertFilePath: a new or empty key path deletes the previous key
                // file.
                if (string.IsNullOrEmpty(value) || value != _certFilePathKey)
                {
                    RemoveCertFile(_certFilePathKey);
                }
                _certFilePathKey = value; 
            }
        }
        private string _certFilePathKey = string.Empty;

        /// <summary>
        /// Необходима ли аутентификация
        /// </summary>
        public bool IsRepoAuthentication => (RepoAuthentication == "yes") ? true : false;

        /// <summary>
        /// Использовать ли HTTPS
        /// </summary>
        public bool IsUseHTTPS => (UseHTTPS == "yes") ? true : false;

        /// <summary>
        /// Устанавливается в true, если была изменения настроек, что требует перезагрузки службы
        /// </summary>
        public bool IsSettingSaved { get; set; }

        /// <summary>
        /// Включен CORS
        /// </summary>
        public bool IsUseCORS => (UseCORS == "yes") ? true : false;

        /// <summary>
        /// Ошибка выполнения загрузки настроек
        /// </summary>
        public string ErrorMessage { get; set;} = string.Empty;

        /// <summary>
        /// Режим запуска (Surpport/Release)
        /// </summary>
        public bool IsDevelopment { get; set; }
        #endregion


        public ServiceSettings(string filePath, ILoggerFactory loggerFactory)
        {
            _loggerFactory = loggerFactory;
            _logger = loggerFactory?.CreateLogger<ServiceSettings>();
            _logger?.LogInformation("Использован файл конфигурации: {}", filePath);
            _filePath = filePath;

            Init();
        }

        /// <summary>
        /// Выполняет инициализацию настроек из файла конфигурации. 
        /// </summary>
        private void Init()
        {
            // Both directories must exist before the AnyData file and the certificate paths are
            // used.
            CreateDirectory(SettingsPath);
            CreateDirectory(CertificatesPath);
            _isReadSettingError = false;
            // The document and AnyData are rebuilt on every call. This is what lets Save, backup
            // restore and certificate generation reread the file by calling Init again.
            _appSettingsDocument = new AppSettingsDocument(_filePath, _loggerFactory);
            _anyData = new AnyData(AnyDataFilePath, _loggerFactory);
            UserCash = Path.Combine(SettingsPath, "Users.json");
            RepoCash = Path.Combine(SettingsPath, "Repos.json");
            UploadPath = GetValue("TempUploadPath", Path.Combine(_defPath, "TempUpload"));

            CreateDirectory(UploadPath);

            // A missing certificate path flags the file for rewriting, while a missing key path
            // does not, since key files only apply to PEM certificates.
            CertFilePath = GetValue("KestrelHttps:Endpoints:HttpsCertFile:Certificate:Path", string.Empty, true);
            CertFileKeyPath = GetValue("KestrelHttps:Endpoints:HttpsCertFile:Certificate:KeyPath", string.Empty, false);
            RepoAuthentication = GetValue("RepoAuthentication", "no", false);
            ExpireTimeSpan = GetValue("ExpireTimeSpan", "60");
            AllowedDomains = GetValue("AllowedDomains", "*");
            UseCORS = GetValue("UseCORS", "no");
            UseHTTPS = GetValue("UseHTTPS", "yes");

            var httpPath = GetValue("KestrelHttp:Endpoints:Http:Url", "5005");
            string[] httpPathParts = httpPath.Split(":");
            PortHTTP = httpPathParts[httpPathParts.Length - 1];

            var httpsPath = GetValue("KestrelHttps:Endpoints:HttpsCertFile:Url", "5006");
            string[] httpsPathParts = httpsPath.Split(":");
            PortHTTPS = httpsPathParts[httpsPathParts.Length - 1];

            // Any non-empty value counts as a new installation. Save always writes "", so the flag
            // holds only until the next save.
            IsNewInstallation = (GetValue("NewInstallation", "") != "") ? true : false;
            MaxFailedCountToResetSetting = GetIntValue("MaxFailedCountToResetSetting", 5);

            // The password is never read from the file. Because it stays empty, the next Save
            // removes any Password key.
            CertFilePass = string.Empty;

            // Save writes the property values back, so keys that were missing are added with their
            // defaults. A backup of the file as read is taken first.
            if (_isReadSettingError)
            {
                if (_logger != null)
                    CommonData.LogWarning(_logger, $"В файле конфигурации '{_filePath}' присутсвуют не все обязательные поля. Файл будет изменен, не достающие поля добавлены.");

                Save();
            }
        }

        /// <summary>
        /// Устанавливает настройки файла в значния по умолчанию, включая пути.
        /// </summary>
        public void SetDefaultFileSettings(string Comment, UserModel? userModel = null, NLog.Logger logger = null)
        {
            // Keys ending in "Password" are skipped, so the reset file never holds a certificate
            // password. TempUploadPath is filled in separately because its default entry is empty.
            _appSettingsDocument.Clear();

            foreach (string key in _defaultSettings.Keys)
            {
                if (key.EndsWith("Password"))
                    continue;
                string defVal = _defaultSettings[key];
                
                _appSettingsDocument[key] = defVal;
            }

            // Теперь специфичные поля
            _appSettingsDocument["TempUploadPath"] = Path.Combine(_defPath, "TempUpload");
            // A certificate is generated only when UseHTTPS is "yes", which it is after a reset.
            // The Init call that follows then sees a new certificate path and deletes the old
            // certificate file.
            GenerateCertificate(_appSettingsDocument, logger);
            _appSettingsDocument.Save();
            Init();

            StringBuilder sb = new StringBuilder();
            foreach (string key in _defaultSettings.Keys)
            {
                if (key.EndsWith("Password"))
                    continue;
                sb.AppendLine($"\t{key}:\t{_appSettingsDocument[key]}");
            }

            // Logging here goes only through the NLog logger passed in. Without one, the reset is
            // silent.
            logger?.Warn("Произведен сброс настроек в файле конфигурации! Инициатор: {}\nКомментарий:\n{}", userModel?.ToString(), Comment);
            logger?.Info($"Новые настроки службы:\n{sb.ToString()}"); 
        }


        /// <summary>
        /// Применяет резервную копию файла конфигурации, если есть.
        /// </summary>
        /// <returns></returns>
        public bool CheckAndApplyBackup()
        {
            // Unlike RestoreFromBackup, this keeps the backup file after copying it over the
            // configuration.
            if (File.Exists(BackupFileName))
            {
                if (_logger != null)
                    _logger.LogInformation("Востановление из резервной копии.");

                File.Copy(BackupFileName, _filePath, true);
                Init();
                return true;  
            }
            return false;
        }


        /// <summary>
        /// Сохраняет файл сертификата в папку сертификатов
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="certFile"></param>
        public string SaveCertificateFile(string fileName, Stream certFile)
        {
            // Both paths are made absolute, and the target must start with the certificates
            // directory plus a separator. A name such as "..\x.pfx" or an absolute path resolves
            // outside the directory and throws. The separator stops a sibling folder like
            // "CertificatesX" from matching. Case is ignored, as Windows paths are
            // case-insensitive.
            string basePath = Path.GetFullPath(CertificatesPath);
            string path = Path.GetFullPath(Path.Combine(basePath, fileName));
            string baseWithSeparator = basePath.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? basePath
                : basePath + Path.DirectorySeparatorChar;
            if (!path.StartsWith(baseWithSeparator, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException($"Недопустимое имя файла сертификата: '{fileName}'", nameof(fileName));
            // FileMode.Create overwrites an existing file of the same name.
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                certFile.CopyTo(stream);
                // The caller's stream is closed here and cannot be reused.
                certFile.Close();
                return path;
            }
        }

        /// <summary>
        /// Сохраняет текущие настройки в файл конфигурации 
        /// </summary>
        public void Save(UserModel? userModel = null)
        {
            // The backup is taken before any key below is written, so it holds the settings from
            // before this save.
            _appSettingsDocument.BackupTo(BackupFileName);
            // Может меняться динамически 
            _appSettingsDocument["TempUploadPath"] = UploadPath;
            _appSettingsDocument["ExpireTimeSpan"] = ExpireTimeSpan;
            _appSettingsDocument["AllowedDomains"] = AllowedDomains;
            _appSettingsDocument["UseCORS"] = UseCORS;
            _appSettingsDocument["UseHTTPS"] = UseHTTPS;
            // Clearing this key ends the new-installation state on the next load.
            _appSettingsDocument["NewInstallation"] = "";
            _appSettingsDocument["MaxFailedCountToResetSetting"] = MaxFailedCountToResetSetting.ToString();
            _appSettingsDocument["KestrelHttp:Endpoints:Http:Url"] = "http://0.0.0.0:" + PortHTTP;
            _appSettingsDocument["KestrelHttps:Endpoints:HttpsCertFile:Url"] = "https://0.0.0.0:" + PortHTTPS;
            _appSettingsDocument["KestrelHttps:Endpoints:HttpsCertFile:Certificate:Path"] = CertFilePath;
            if (!string.IsNullOrEmpty(CertFileKeyPath))
                _appSettingsDocument["KestrelHttps:Endpoints:HttpsCertFile:Certificate:KeyPath"] = CertFileKeyPath;
            else
                _appSettingsDocument.Remove("KestrelHttps:Endpoints:HttpsCertFile:Certificate:KeyPath");

            if (!string.IsNullOrEmpty(CertFilePass))
                _appSettingsDocument["KestrelHttps:Endpoints:HttpsCertFile:Certificate:Password"] = CertFilePass;
            else 
                _appSettingsDocument.Remove("KestrelHttps:Endpoints:HttpsCertFile:Certificate:Password");

            _appSettingsDocument.Save();
            // This only marks that a restart is needed. The running service keeps its old
            // settings.
            IsSettingSaved = true;

            if (_logger != null)
                _logger.LogWarning("Произведено сохранение настроек в файле конфигурации! Инициатор: {}", userModel?.ToString());
        }

        /// <summary>
        /// Returns an empty dictionary when the certificate file does not exist.
        /// </summary>
        public Dictionary<string, string> GetCertificateSubject()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (File.Exists(CertFilePath))
            {
                X509Certificate2 cert = new X509Certificate2(CertFilePath);
                // The split is a plain one on ',' and '='. A value containing either character is
                // cut short, for example "CN=a=b" yields "a". Repeated keys keep the last value.
                var item = cert.Subject.Split(',');
                foreach (var it in item)
                {
                    var sub = it.Split('=');
                    if (sub.Length < 2)
                        continue;
                    result[sub[0].Trim()] = sub[1].Trim();
                }
            }
            return result;
        }

        /// <summary>
        /// Получает количество ошибок при подключении к серверу
        /// </summary>
        /// <returns></returns>
        public int GetFailedCount()
        {
            // Returns the count from before this call and stores it plus one. For example, a
            // stored "3" returns 3 and writes "4". A missing or non-numeric value returns 0 and
            // writes "1".
            int value = 1;
            int currentValue = 0;
            var str = _anyData.GetValue("FailedCount");
            if (!string.IsNullOrEmpty(str))
            {
                if (int.TryParse(str, out currentValue))
                {
                    value = currentValue + 1;
                }
            }
            
            _anyData.SetValue("FailedCount", value.ToString());
            return currentValue;
        }

        /// <summary>
        /// Сбрасывает количество ошибок при подключении к серверу
        /// </summary>
        public void ClearFailedCount()
        {
            _anyData.SetValue("FailedCount", "0");
        }

        /// <summary>
        /// Получает значение по ключу. В случае отсутствия ключа возвращается null
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string? GetExtensionData(string key)
        {
            return _anyData.GetValue(key);
        }

        /// <summary>
        /// Добавляет или обновляет набор данных
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetExtensionData(string key, string value)
        {
            _anyData.SetValue(key, value);
        }

        /// <summary>
        /// Удаляет значение
        /// </summary>
        /// <param name="key"></param>
        public void RemoveExtensionData(string key)
        {
            _anyData.RemoveValue(key);
        }

        /// <summary>
        /// Генерирует новый сертификат в папке "Сертификаты"
        /// </summary>
        private static void GenerateCertificate(AppSettingsDocument appSettings, NLog.Logger logger)
        {
            // The check reads the document, not the property, so it must run after UseHTTPS has
            // been written. Without HTTPS the certificate keys keep their empty defaults.
            var isUseHTTPS = (appSettings["UseHTTPS"]?.ToString() == "yes") ? true : false;
            if (isUseHTTPS)
            {
                var items = CreateCertificate(logger);
                logger?.Info($"Сгенерированы сертификаты:\n\tCertFile: {items.CertFile}\n\tKeyFile: {items.KeyFile}");
                appSettings["KestrelHttps:Endpoints:HttpsCertFile:Certificate:Path"] = items.CertFile;
                appSettings["KestrelHttps:Endpoints:HttpsCertFile:Certificate:KeyPath"] = items.KeyFile;
            }
        }

        /// <summary>
        /// Generates a certificate even when HTTPS is off. It saves the document directly and takes
        /// no backup. Init then reloads, and the changed path deletes the previous certificate
        /// file.
        /// </summary>
        public void GenerateCertificate()
        {
            var items = CreateCertificate();
            if (_logger != null)
                CommonData.LogInfo(_logger, $"Сгенерированы сертификаты:\n\tCertFile: {items.CertFile}\n\tKeyFile: {items.KeyFile}");
            _appSettingsDocument["KestrelHttps:Endpoints:HttpsCertFile:Certificate:Path"] = items.CertFile;
            _appSettingsDocument["KestrelHttps:Endpoints:HttpsCertFile:Certificate:KeyPath"] = items.KeyFile;
            _appSettingsDocument.Save();
            Init();
        }


        /// <summary>
        /// Получение значения по указанному ключу. В случае отсутствия, устанавливает значение по умолчанию
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        private string GetValue(string key, string defValue, bool createError = true)
        {
            // Only a missing key (null) marks the file for rewriting. A key present with an empty
            // value silently gets the default; for example, "UseCORS": "" gives "no" and no
            // rewrite.
            string result = _appSettingsDocument[key]?.ToString();
            if (string.IsNullOrEmpty(result))
            {
                if (result == null && createError)
                {
                    if (_logger != null)
                        _logger.LogInformation($"Ключ '{key}' отсутствует в файле конфигурации, использовано значение по умолчанию: '{defValue}' ");
                    _isReadSettingError = true;
                }
                result = defValue;
            }
            if (_logger != null)
                _logger.LogTrace("-- Загружено значение: {}. В конфиге: {}, по умолчанию: {}", key, _appSettingsDocument[key]?.ToString(), defValue);
            return result;
        }

        /// <summary>
        /// Получение значения по указанному ключу. В случае отсутствия, устанавливает значение по умолчанию
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        private int GetIntValue(string key, int defValue, bool createError = true)
        {
            // A present but non-numeric value falls back to the default without marking the file
            // for rewriting.
            string str = GetValue(key, defValue.ToString(), createError);
            if (int.TryParse(str, out int value))
            {
                return value;
            }
            return defValue;
        }

        /// <summary>
        /// Удаляет файл сертификата
        /// </summary>
        /// <param name="path"></param>
        private void RemoveCertFile(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }

        private static void CreateDirectory(string path)
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        /// <summary>
        /// On failure the error is only logged. The tuple still returns whatever GenerateCert left
        /// in the ref variables, which start empty.
        /// </summary>
        private static (string CertFile, string KeyFile) CreateCertificate(NLog.Logger logger = null)
        {
            var orgName = "GARVANEX.Demo";
            var orgDnsName = Program.FQDN;
            var orgIp = Program.IP;
            var filePath = CertificatesPath;
            var ocspDnsName = "";

            var certFile = string.Empty;
            var keyFile = string.Empty;
            var pfxFile = string.Empty;

            // OU is static state on SSLCertificateService and must be set before GenerateCert
            // reads it.
            SSLCertificateService.OU = "Welletec.GARVANEX.RepoService.Demo";
            var items = SSLCertificateService.GenerateCert(null, orgName, orgDnsName, orgIp, filePath, ocspDnsName, null, ref certFile, ref keyFile, ref pfxFile);
            if (items.Item1)
            {
                logger?.Info($"Сгенерированы сертификаты.\n\t{items.Item2}");
            }
            else
            {
                logger?.Error($"Не удалось создать сертификаты!\n{items.Item2}");
            }

            return (keyFile, pfxFile);
        }

        /// <summary>
        /// Извлекает значение по ключу из ConfigurationManager
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="key"></param>
        /// <param name="defaultVal"></param>
        /// <param name="logger"></param>
        /// <returns></returns>
        private string GetValueCM(ConfigurationManager manager, string key, string defaultVal, ILogger logger)
        {
            // Only a missing key (null) takes the default. An empty string from configuration is
            // returned as is.
            string value = manager.GetValue<string>(key); 
            string str = $"Загрузка значения для ключа: '{key}'\n";
            if (value == null)
            {
                value = defaultVal;
                str += $"\tИспользован путь по умолчанию  '{value}'";
            }
            else str += $"\tИспользован путь из файла конфигурации: '{value}'";

            logger?.LogInformation(str);
            return value;
        }

        /// <summary>
        /// Словарь с значениями по умолчанию. В качестве ключей используются пути из AppSettingsDocument
        /// </summary>
        private static Dictionary<string, string> _defaultSettings = new Dictionary<string, string>()
        {
             {"TempUploadPath", "" }
           , {"ExpireTimeSpan", "60" }
           , {"AllowedDomains", "*" }
           , {"UseCORS", "no" }
           , {"UseHTTPS", "yes" }
           , {"NewInstallation", "" }
           , {"MaxFailedCountToResetSetting", "5" }                  // Сброс настроек службы в случае кучи неудачных входов
           , {"KestrelHttp:Endpoints:Http:Url", "http://0.0.0.0:5005" }
           , {"KestrelHttps:Endpoints:HttpsCertFile:Url", "https://0.0.0.0:5006" }
           , {"KestrelHttps:Endpoints:HttpsCertFile:Certificate:Path", "" }
           , {"KestrelHttps:Endpoints:HttpsCertFile:Certificate:KeyPath", "" }
           , {"KestrelHttps:Endpoints:HttpsCertFile:Certificate:Password", "" }
        };

        /// <summary>
        /// Восстанавливает файл настроек из архива. 
        /// 1. Проверяется наличие резервной копии, если таковая имеется выполняется восстановление из нее. 
        /// 2. Резервной копии не существует, удаляется существующий файл, и генерируется новый.
        /// </summary>
        /// <param name="fileToRestore">Файл для восстановления</param>
        /// <param name="logger"></param>
        public static void RestoreFromBackup(string fileToRestore, NLog.Logger logger = null)
        {
            logger?.Info($"Начат процесс востановления файла конфигурации '{fileToRestore}'..");
            // A static path with no instance, so AnyData is opened directly, without a logger.
            AnyData anyData = new AnyData(AnyDataFilePath, null);

            // Если резервная копия существует - восстанавливается из нее
            if (File.Exists(BackupFileName))
            {
                logger?.Info("Востановление из резервной копии.");
                File.Copy(BackupFileName, fileToRestore, true);
                // The backup is removed once applied. If it fails again, the next restore falls
                // through to the defaults instead of reapplying the same file.
                File.Delete(BackupFileName);
                // Прописываем, что была проблема
                anyData.SetValue("RestoreMessage", "Запуск службы с последними сохраненными настройками не удался. " +
                    "Настройки были востановлены из резервной копии.");
            }
            // Резервной копии нет - удаляем файл и генерим новый 
            else
            {
                logger?.Info("Резервная копия не найдена. Файл будет пересоздан с настройками по умолчанию.");

                // Удаляем поврежденный файл и создаем новый файл, пока с пустым json
                if (File.Exists(fileToRestore))
                    File.Delete(fileToRestore);

                // An empty JSON object is written so the document can load the file before the
                // defaults are filled in.
                using (StreamWriter sw = new StreamWriter(fileToRestore))
                {
                    sw.Write("{\n}");
                }

                // Далее перечитываем файл все как при первом запуске, только без удаления 
                var appSettings = new AppSettingsDocument(fileToRestore, null);
                appSettings.Clear();
                foreach (string key in _defaultSettings.Keys)
                {
                    if (key.EndsWith("Password"))
                        continue;
                    string defVal = _defaultSettings[key];
                    appSettings[key] = defVal;
                }

                // Теперь специфичные поля
                appSettings["TempUploadPath"] = Path.Combine(_defPath, "TempUpload");
                // Certificates are regenerated only when the UseHTTPS default is "yes".
                GenerateCertificate(appSettings, logger);
                appSettings.Save();

                // Прописываем, что была проблема
                anyData.SetValue("RestoreMessage", "Востановление настроек из резервной копии не удалось. " +
                    "Применены настройки по умолчанию.");
            }
            logger?.Info("Востановление завершено.");
        }
    }
}
