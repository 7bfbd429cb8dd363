/*
 * Child actor that finds the newest agent installer from two sources and reports it to its parent.
 * On CheckNewAgentVersion it resets the found version and, when a monitor host is known, asks the
 * parent to relay a REPO_LIST socket request to the monitor, guarded by a 15-second timeout. A
 * reply starts a scan of the listed repositories for JSON descriptors; a reply and a timeout both
 * lead to GetNewVersion, which also queries the monitor's HTTP download API. The higher version
 * wins and goes to the parent as FindNewAgentVersion; the fields carry the result between these
 * steps.
 */
using Akka.Actor;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Updater._4._8.Actors.ActorMessages;
using Welletec.GARVANEX.Updater._4._8.Actors.Static;
using Welletec.GARVANEX.Updater._4._8.Static;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using Welletec.GARVANEX.Updater_4_8;


namespace Welletec.GARVANEX.Updater._4._8.Actors
{
    public class AgentUpdateCheker : ReceiveActor, IWithTimers
    {
        public ITimerScheduler Timers { get; set; }

        private LogFactory _logFactory;
        private ILogger _logger;
        private string _fileName = String.Empty;
        private Version _version = new Version(0, 0, 0, 0);
        private long _fileSize;
        /// <summary>
        /// True when the result came from a repository, where _fileName holds the full share path
        /// rather than the file name given by the console.
        /// </summary>
        private bool _fromRepository;
        private string _agentFileName = "Welletec.GARVANEX.Agent";

        public AgentUpdateCheker(LogFactory logFactory)
        {
            _logFactory = logFactory;
            _logger     = LogManager.GetCurrentClassLogger();


            // Resetting _version first means each round compares only the sources found in that
            // round. When Program.CheckMonitorHost returns false, no request or timeout is
            // scheduled and the round ends with no report.
            Receive<CheckNewAgentVersion>(c =>
            {
                _logger.Info("Проверяем наличие новых версий ...");

                // Установим новую версию по умолчанию.
                _version = new Version(0,0,0,0);

                //Отправим запрос Монитору на получение списка репозиториев и адресов для них 
                if(Program.CheckMonitorHost())
                {
                    _logger.Info($"Запрашиваем список виндовых репозиториев у: '{Program.MonitorHost}:7180'");
                    RequestRepositoryList();
                    
                }
            });

            Receive<GetNewVersion>(gn =>
            {
                // The report carries whatever GetVersion left in the fields; IsWinRepository tells
                // the receiver which kind of path FileName holds.
                if (GetVersion())
                {
                    _logger.Info($"Version {_version}.");

                    Context.Parent.Tell(new FindNewAgentVersion()
                    {
                        FileName = _fileName, FileSize = _fileSize, Version = _version, IsWinRepository = _fromRepository
                    });
                    return;
                }
                else
                {
                    _logger.Info("Новая версия не обнаружена.\n\r");
                }
            });

            // Timeout path: the repository list did not arrive within 15 seconds, so only the
            // console is asked.
            Receive<NotResponding>(nr =>
            {
                _logger.Info("Не удалось получить список репозиториев через сокеты.");
                Self.Tell(new GetNewVersion());
            });

            Receive<SocketRespose>(sr =>
            {
                // Cancelling first stops the NotResponding timeout, so the console query runs once
                // for this round and not twice.
                Timers.Cancel("GetRepoList");



                _logger.Info($"Server respose: " + sr.Response);
                // The response must be a JSON array of repository paths. The repository scan runs
                // first, so the console result in GetNewVersion is compared against it.
                List<string> repoList = JsonSerializer.Deserialize<List<string>>(sr.Response, CommonSerializeOptions.Get());
                GetVersionFromRepo(repoList);
                // Sent to Self rather than called directly, so the console query runs as a
                // separate message after this handler returns.
                Self.Tell(new GetNewVersion());
                
                return;

            });
        }

        private void RequestRepositoryList()
        {
            // The parent routes this to the monitor socket client; Sender = Self names this actor
            // as the requester, because the parent forwards the request as its own message.
            Context.Parent.Tell(new SocketRequest() {IsMonitor = true, Sender = Self, Request = "REPO_LIST"});
            // If no SocketRespose cancels it within 15 seconds, NotResponding arrives and the
            // round goes on without repositories.
            Timers.StartSingleTimer("GetRepoList", new NotResponding() , TimeSpan.FromSeconds(15));
           
        }

        /// <summary>
        /// Returns true when the console answer parsed without an exception, or when a repository
        /// result is already held in _version.
        /// </summary>
        private bool GetVersion()
        {
            _logger.Info($"Активный монитор: '{Program.MonitorHost}'");
            string url = $"http://{Program.MonitorHost}:{Program.ConsolePort}/api/download/find/{_agentFileName}*.msi";
            _logger.Info($"Запрос: '{url}'");

            (bool IsSucssess, string contentString) result =
                System.Threading.Tasks.Task.Run(async () => await UpCommonFunc.GetHttpString(url, 1500)).Result;
            
         
            
             if (result.IsSucssess)
            {
                try
                {

                    DownloadPackage package =
                        JsonSerializer.Deserialize<DownloadPackage>(result.contentString, CommonSerializeOptions.Get());
                    if (package != null && package.Version != null)
                    {
                        if (_version < package.Version)
                        {
                            _version     = package.Version;
                            _fileName    = package.FileName;
                            _fileSize    = package.FileSize;
                            _fromRepository = false;


                        }

                        _logger.Info($"Версия Агента полученная от консоли: {package.Version} " +
                                     $"\n\tFileName: {package.FileName}" +
                                     $"\n\tSize: {package.FileSize} byte.");
                    }
                   return true;
                }
                catch
                {
                    // A malformed body is only logged, and control falls through to the final
                    // check, so a repository result found earlier still counts.
                    string s = $"Не удалось получить объект DownloadPackage из полученных данных: [\n\r{result.contentString}\n\r]";
                    _logger.Info(s, LogLevel.Error);
                }
            }
            else
            {
                _logger.Info($"Не удалось получить информацию об обновлении: '{url}'");
            }

            // Reached after an HTTP or parse failure: success then depends only on whether the
            // repository scan set _version.
            if (_version != new Version(0, 0, 0, 0)) return true;
            else return false;
        }

        /// <summary>
        /// Searches for the monitor once when no host is set, then reports whether a host is now
        /// known.
        /// </summary>
        private bool CheckMonitorHost()
        {
            if (string.IsNullOrEmpty(Program.MonitorHost))
            {
                UpdaterNetwork.SearchMonitor();
            }

            if (string.IsNullOrEmpty(Program.MonitorHost))
            {
                string s = $"--- Не найден монитор для запроса новой версии агента.";
                _logger.Info(s);
                return false;
            }

            return true;
        }

        void GetVersionFromRepo(List<string> RepoList)
        {

            // A null or empty list ends the scan with no result; GetNewVersion still runs
            // afterwards.
            if (RepoList == null || RepoList.Count == 0)
            {
                _logger.Info("Список репозиториев пуст..");
                return;
            }

           

            
            List<StorageItem> itemsList = new List<StorageItem>();
           
            StorageItem package = new StorageItem() { Version = new VersionInfo(0, 0, 0, 0) };
            
            // IncludeFields lets descriptors fill public fields as well as properties;
            // WriteIndented and the encoder matter only when writing.
            var jsonSerializerOptions = new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = true,
                Encoder =
                JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            };

            _logger.Info($"Ищем по списку репозиториев.. ({RepoList.Count})");
            foreach (var rep in RepoList)
            {
                _logger.Info("Репозиторий " + rep);
                if (string.IsNullOrEmpty(rep))
                    continue;

                // Descriptors are looked for under an Updates subfolder of each repository,
                // searched recursively for *.json files.
                DirectoryInfo info = new DirectoryInfo( Path.Combine(rep, "Updates"));

                if (info.Exists)
                {
                    var files = info.GetFiles("*.json", SearchOption.AllDirectories);

                    _logger.Info($"В папке {info} найдено {files.Length} описателей");
                    foreach (var file in files)
                    {

                        // Each descriptor is parsed in its own try block, so one unreadable or
                        // malformed file is logged and the scan goes on.
                        try
                        {
                            var json = File.ReadAllText(file.FullName);

                            StorageItem item = JsonSerializer.Deserialize<StorageItem>(json, jsonSerializerOptions);
                            // Only descriptors whose ProductCode equals this fixed GUID are
                            // considered; all others are skipped without logging.
                            if (item.ProductCode == Guid.Parse("{AF1FBC52-FF9F-41A3-8111-269B0CC0D909}"))
                            {
                                _logger.Info($"Найден файл установщика Агента:");
                                _logger.Info($"\tИмя: {item.Name}\n\tFilePath: {item.FilePath}\n\tShareFilePath: {item.ShareFilePath}");
                                // Keeps the highest version across all repositories; on a tie the
                                // descriptor found first stays.
                                if (package.Version.Version < item.Version.Version)
                                {
                                    package = item;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            _logger.Error($"Ошибка десериализации описателя \"{file.FullName}\". " +
                                          $"\r\n{e.Message}" +
                                          $"\r\n{e.StackTrace}");
                        }




                    }


                }
                else
                {
                    _logger.Error($"Репозиторий '{rep}' не доступен, или для доступа не достаточно прав.");
                }
            }

            // The best descriptor is accepted only if its share file exists; otherwise _version
            // stays as CheckNewAgentVersion reset it.
            if (package.Version.Version != new Version(0,0,0,0) && File.Exists(package.ShareFilePath))
            {
                _logger.Debug("Путь к файлу с последней версией: " + package.ShareFilePath);
                _version = package.Version.Version;
                _fileName = package.ShareFilePath;
                // The size is read from the file itself, not from the descriptor.
                _fileSize = new FileInfo(package.ShareFilePath).Length;
                _fromRepository = true;

                _logger.Info($"Самая новая версия Агента в подключенных репозиториях: {_version} " +
                             $"\n\tShareFilePath: {_fileName}" +
                             $"\n\tSize: {_fileSize} byte.");
                return;
            }
            else
            {
                _logger.Info("В репозиториях не найдено обновлений для агента.");
            }

        }

    }
}
