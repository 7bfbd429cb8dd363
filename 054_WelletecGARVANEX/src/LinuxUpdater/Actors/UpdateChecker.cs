/*
 * Actor that finds the newest available agent installer and reports it to its parent. On
 * TellRequestSources it first makes sure a monitor host is known. For MSI it asks the monitor on
 * port 7180 for its Windows repository folders and scans them, then it queries the console's
 * download API for every file type. Both sources feed the same _version, _fileName, _fileSize and
 * _isfWinRepo fields, which persist for the actor's lifetime. CheckVersion sends those fields to
 * the parent as NewVersion whenever GetVersion reports something usable.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.LinuxUpdater.Static;
using Microsoft.Extensions.Logging;
using Proto;

namespace Welletec.GARVANEX.LinuxUpdater.Actors
{
    public class UpdateChecker : IActor
    {
        private FileType _ext;
        private Version _version = new Version(0, 0, 0, 0);
        /// <summary>
        /// Reference value meaning that no source has produced a version yet.
        /// </summary>
        private Version _zerroVersion = new Version(0, 0, 0, 0);
        private string _fileName = string.Empty;
        private long _fileSize = 0;
        /// <summary>
        /// True when the current best came from a repository scan, in which case _fileName holds
        /// the path built from the repository folder.
        /// </summary>
        private bool _isfWinRepo = false;
        /// <summary>
        /// Name prefix used in the console search URL; the constructor replaces it for MSI.
        /// </summary>
        private string _agentFileName = "welletec-garvanex-agent";

        /// <summary>
        /// Only FileType.msi changes the searched name prefix; every other type keeps the package
        /// name set on the field.
        /// </summary>
        public UpdateChecker(FileType fileType)
        {
            _ext = fileType;
            if (_ext == FileType.msi) _agentFileName = "Welletec.GARVANEX.Agent";
        }

        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started:
                    break;
                case TellRequestSources:
                    Program.WriteLog($"\t--> Request last version from monitor (console) ..", LogLevel.Information);
                    // When no monitor can be found, the request is dropped after logging and is
                    // not retried here.
                    if (CheckMonitorHost())
                    {
                        if (_ext == FileType.msi)
                        {
                            // The reply returns to this actor as RESPONSEMONITOR_REPOSLIST, which
                            // scans the repositories before the console is queried.
                            context.Request(PID.FromAddress(Program.MonitorHost + ":7180", "$1/MonitorMessageDispatherM"), new Grpc.REQUESTMONITOR_REPOSLIST(), context.Self);
                            Program.WriteLog($"Запрашиваем список виндовых репозиториев у: '{Program.MonitorHost}:7180'", LogLevel.Information);
                        }
                        else
                        {
                            // Non-MSI types skip the repository step and go straight to the
                            // console check through a message to itself.
                            context.Send(context.Self, new CheckVersion());
                        }
                    }
                    break;
                case Grpc.RESPONSEMONITOR_REPOSLIST RepoList:
                    Program.WriteLog($"Получен список виндовых репозиториев от '{Program.MonitorHost}:7180', список содержит {RepoList.RepoDir.Count} значений", LogLevel.Information);
                    GetVersionFromRepo(RepoList);
                    // CheckVersion is queued after the scan, so the console comparison sees the
                    // repository result.
                    context.Send(context.Self, new CheckVersion());
                    break;
                case CheckVersion:
                    // A true result sends the held best to the parent even when this check found
                    // nothing newer than an earlier one.
                    if (GetVersion())
                        context.Send(context.Parent, new NewVersion { Version = this._version, FileName = this._fileName, FileSize = this._fileSize, IsWinRepository = this._isfWinRepo });
                    else
                    {
                        Program.WriteLog("Новая версия не обнаружена.\n\r", LogLevel.Information);
                    }
                    break;
                default:
                    // Any other message, including actor lifecycle messages other than Started, is
                    // only logged.
                    Program.WriteLog($"Не известное сообщение: {context?.Message}", LogLevel.Information);
                    break;
            }
            return Task.CompletedTask;
        }

        // Получаем из монитора информацию о криптоагенте
        private bool GetVersion()
        {
            Program.WriteLog($"Активный монитор: '{Program.MonitorHost}'", LogLevel.Information);
            string _url = $"http://{Program.MonitorHost}:{Program.ConsolePort}/api/download/find/{_agentFileName}*{_ext.ToString()}";
            Program.WriteLog($"Запрашиваемое расширени: '{_ext.ToString()}'", LogLevel.Information);
            Program.WriteLog($"Запрос: '{_url}'", LogLevel.Information);
            // Blocks the actor's thread until the HTTP call completes; 1500 is passed through as
            // the call's limit.
            var _getMR = Task.Run(async () => await CommonFunc.GetHttpString(_url, 1500)).Result;

            // result tells whether the request succeeded, and Item2 carries the response body
            // parsed below.
            if (_getMR.result)
            {
                try
                {
                    var _agentInfo = System.Text.Json.JsonSerializer.Deserialize<DownloadPackage>(_getMR.Item2, CommonSerializeOptions.Get());
                    if (_agentInfo != null)
                    {
                        if (_agentInfo.Version != null)
                        {
                            Program.WriteLog($"Версия Агента полученная от консоли: {_agentInfo.Version} \n\tFileName: {_agentInfo.FileName}\n\tSize: {_agentInfo.FileSize} byte.", LogLevel.Information);
                            // Only a strictly newer console version replaces the held best; an
                            // equal version leaves a repository result and its share path in
                            // place.
                            if (_version < _agentInfo.Version)
                            {
                                _version = _agentInfo.Version;
                                _fileName = _agentInfo.FileName;
                                _fileSize = _agentInfo.FileSize;
                                _isfWinRepo = false;
                            }
                        }
                    }
                    // True after any successful parse, even when the version was missing or not
                    // newer, so the parent still receives the held best.
                    return true;
                }
                catch
                {
                    var _m = "Не удалось получить объект DownloadPackage из полученных данных: [\n\r" + _getMR.Item2 + "\n\r]";
                    Program.WriteLog(_m, LogLevel.Error);
                }
            }
            else
            {
                Program.WriteLog($"Не удалось получить информацию об обновлении: '{_url}'", LogLevel.Information);
            }
            // Reached after a failed request or parse; it reports success only if an earlier
            // source already set a non-zero version.
            return _version != _zerroVersion;
        }

        private static bool CheckMonitorHost()
        {
            // Если адрес не установлен - запускаем поиск монитора
            if (string.IsNullOrEmpty(Program.MonitorHost))
                UpdaterNetwork.SearchMonitor();

            // If the search left Program.MonitorHost empty, the caller drops the request.
            if (string.IsNullOrEmpty(Program.MonitorHost))
            {
                string _m = $"--- Не найден монитор для запроса новой версии агента.";
                Program.WriteLog(_m, LogLevel.Information);
                return false;
            }
            return true;
        }

        //Собираем информацию о версиях агента с подключенных windows репозиториев
        private void GetVersionFromRepo(Grpc.RESPONSEMONITOR_REPOSLIST RepoList)
        {
            // An empty list leaves the held best untouched and only logs.
            if (RepoList == null || RepoList.RepoDir.Count == 0)
            {
                Program.WriteLog("Список репозиториев пуст..", LogLevel.Information);
                return;
            }

            List<StorageItem> _temp = new List<StorageItem>();
            StorageItem _lastItem = new StorageItem { Version = new VersionInfo(0, 0, 0, 0) };
            int _counter = 0;
            // Формируем настройки десериализации с чтением/записью полей
            System.Text.Json.JsonSerializerOptions _jsonReadOptions = new System.Text.Json.JsonSerializerOptions { IncludeFields = true, WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            Program.WriteLog($"Ищем по списку репозиториев.. ({RepoList.RepoDir.Count})", LogLevel.Information);
            foreach (string _path in RepoList.RepoDir)
            {
                Program.WriteLog($"Репозиторий {_path}", LogLevel.Information);
                // Empty entries are skipped without a log line beyond the one above.
                if (!string.IsNullOrEmpty(_path))
                {
                    // Only the Updates subfolder of each repository is searched, recursively, for
                    // .json descriptors.
                    DirectoryInfo _upDir = new DirectoryInfo(Path.Combine(_path, "Updates"));
                    // Если есть папка обновлений агентов
                    if (_upDir.Exists)
                    {
                        // Получаем список файлов из папки Updates
                        FileInfo[] _upFiles = _upDir.GetFiles("*.json", SearchOption.AllDirectories);
                        Program.WriteLog($"В папке {_upDir} найдено {_upFiles.Length} описателей", LogLevel.Information);
                        // Анализируем все описатели найденные в репозитории
                        foreach (FileInfo _upFile in _upFiles)
                        {
                            // A descriptor that cannot be read or parsed, or that deserializes to
                            // null, ends in the catch below and is skipped.
                            try
                            {
                                // Десериализуем указанный в свойсвах Description
                                StorageItem? _sitem = System.Text.Json.JsonSerializer.Deserialize<StorageItem>(System.IO.File.ReadAllText(_upFile.FullName), _jsonReadOptions);
                                // Если нашли файл установщика Агента ..
                                if (_sitem.ProductCode == Guid.Parse("{AF1FBC52-FF9F-41A3-8111-269B0CC0D909}"))
                                {
                                    Program.WriteLog($"Найден файл установщика Агента:", LogLevel.Information);
                                    Program.WriteLog($"\tИмя: {_sitem.Name}\n\tFilePath: {_sitem.FilePath}\n\tShareFilePath: {_sitem.ShareFilePath}", LogLevel.Information);
                                    // The installer is looked up beside its descriptor, not at the
                                    // recorded FilePath: a descriptor in R:\Repo\Updates\a with
                                    // FilePath C:\build\Agent.msi yields
                                    // R:\Repo\Updates\a\Agent.msi.
                                    _sitem.ShareFilePath = Path.Combine(_upFile.DirectoryName ?? _upDir.FullName,Path.GetFileName(_sitem.FilePath));
                                    // Если он свежее уже найденных - берем его
                                    if (_lastItem.Version.Version < _sitem.Version.Version)
                                    {
                                        // Comparison is strictly greater, so among equal versions
                                        // the first descriptor scanned is kept.
                                        _lastItem = _sitem;
                                        _counter++;
                                    }
                                }
                            }
                            // при ошибках десериализации - пишем в лог и игнорируем файл
                            catch (Exception ex)
                            {
                                Program.WriteLog($"Ошибка десериализации описателя \"{_upFile.FullName}\". \r\n{ex.Message}\r\n{ex.StackTrace}", LogLevel.Information);
                            }
                        }
                    }
                    else
                    {
                        Program.WriteLog($"Репозиторий '{_path}' не доступен, или для доступа не достаточно прав.", LogLevel.Information);
                    }
                }
            }
            // The candidate is adopted only if its version is non-zero and the installer file
            // exists; it then overwrites the held result without comparing against it.
            if (_lastItem.Version.Version != new Version(0, 0, 0, 0) && File.Exists(_lastItem.ShareFilePath))
            {
                this._version = _lastItem.Version.Version;
                this._fileName = _lastItem.ShareFilePath;
                // The size comes from the file found on the share, not from the descriptor.
                this._fileSize = new System.IO.FileInfo(_lastItem.ShareFilePath).Length;
                this._isfWinRepo = true;
                Program.WriteLog($"Самая новая версия Агента в подключенных репозиториях: {_version} \n\tShareFilePath: {_fileName}\n\tSize: {_fileSize} byte.", LogLevel.Information);
            }
            else
            {
                Program.WriteLog($"В репозиториях не найдено обновлений для агента.", LogLevel.Information);
            }
        }
    }
}
