/*
 * Asks the monitor console whether it has a file with a given name and, if so, hands the file's
 * relative name to the parent actor for download. The lookup is an HTTP GET to /api/download/find/
 * on Program.MonitorHost, whose JSON body is read as a DownloadPackage. Nothing is sent to the
 * parent when Program.CheckMonitorHost() reports false, when the request fails or when the body
 * cannot be parsed.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Updater._4._8.Actors.ActorMessages;
using Welletec.GARVANEX.Updater._4._8.Static;
using Welletec.GARVANEX.Updater_4_8;
using Akka.Actor;
using NLog;
using System;
using System.Text.Json;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Updater._4._8.Actors
{
    /// <summary>
    /// Ищет файл в консоли мониторинга
    /// </summary>
    public class FileSearcher : ReceiveActor
    {
        private LogFactory _logFactory;
        private ILogger _logger;

        public FileSearcher(LogFactory logFactory)
        {
            _logFactory = logFactory;
            _logger = LogManager.GetCurrentClassLogger();
            Receive<SearchFileInConsole>(
                sf =>
                {
                    // The search runs only when Program.CheckMonitorHost() returns true. Because
                    // && short-circuits, no request is made when that check fails.
                    if (Program.CheckMonitorHost() && SearchFile(sf.FileName, out var dPckg))
                    {

                        _logger.Info("Найден файл: " + dPckg.RelativeFileName);
                        // Only FileName is set. FileSize stays 0 and IsWinRepository stays false,
                        // so FileLoader takes the console download path.
                        Context.Parent.Tell(
                            new DownloadFile()
                            {
                                FileName = dPckg.RelativeFileName,
                            });
                    }
                });
        }

        #region Methods

        private bool SearchFile(string fileName, out DownloadPackage package)
        {
            package = default;
            _logger.Info($"Активный монитор: '{Program.MonitorHost}'");
            var url = $"http://" + Program.MonitorHost + ":" + Program.ConsolePort + "/api/download/find/" + fileName;
            _logger.Info($"Запрос: '{url}'");
            // The actor thread blocks on this call's result, so handling one search message holds
            // up the actor's next message until the call returns.
            var (success, content) = Task.Run(async () => await UpCommonFunc.GetHttpString(url, 1500)).Result;
            if (success)
            {
                try
                {
                    package = JsonSerializer.Deserialize<DownloadPackage>(content, CommonSerializeOptions.Get());
                    if (package != null)
                        _logger.Info($"Найден файл в консоли:\n\tFileName: {package.RelativeFileName}\n\tSize: {package.FileSize} byte.");
                    return true;
                }
                catch
                {
                    string msg = "Не удалось получить объект DownloadPackage из полученных данных: [\n\r" + content + "\n\r]";
                    _logger.Error(msg);
                }
            }
            else
            {
                _logger.Info("Не удалось найти в консоли нужный файл: '" + url + "'");
            }
            return false;
        }

        #endregion
    }
}
