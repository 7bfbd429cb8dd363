/*
 * These are the messages the updater's actors exchange, plus the actor that runs installers. In
 * the install chain, FileSearcher sends DownloadFile to its parent, FileLoader answers with
 * InstallProgram, and ExeInstaller reports DotnetWasInstalled to its own parent when the installer
 * exits with code 0. Connect, SocketRequest, GetSocketStatus, SocketRespose and SendSocketStatus
 * drive SocketCommunicationClient. SocketRequest and GetSocketStatus carry their own Sender
 * reference because the reply goes to that actor, not to whoever delivered the message. Classes
 * without members act only as signals.
 */
using Akka.Actor;
using Welletec.GARVANEX.Updater._4._8.Actors.Static;
using System;
using System.Collections.Generic;

namespace Welletec.GARVANEX.Updater._4._8.Actors.ActorMessages
{
    public class CheckDotnet { }
    public class CompareAgentVersion
    {
        public Version Version { get; set; }
        public string FileName { get; set; }
        public long FileSize { get; set; }
    }
    public class DotnetWasInstalled { }

    /// <summary>
    /// FileLoader uses FileName in two ways. On the console path it is the name requested over
    /// HTTP. On the repository path it is a file path that is copied from directly. FileSize is
    /// compared with the length of an earlier download to decide whether that copy can be reused.
    /// </summary>
    public class DownloadFile
    {
        public string FileName { get; set; } = string.Empty;
        public long FileSize { get; set; }
        public Version Version { get; set; } = new Version();
        /// <summary>
        /// When true, FileLoader copies the file from the repository path. When false, it downloads
        /// the file over HTTP from the monitor console.
        /// </summary>
        public bool IsWinRepository { get; set; }
    }

    public class RestartChecking { }

    public class RestartConnect { }

    /// <summary>
    /// Для установки файла формата exe через командную строку с ключами /S /Q
    /// </summary>
    public class ExeInstaller : ReceiveActor
    {
        #region fields

        private NLog.LogFactory _logFactory;
        private NLog.ILogger _logger;
        private string _newAgentFilePath = string.Empty;

        #endregion

        /// <summary>
        /// Each InstallProgram message runs one installer. Success is reported to the parent, and a
        /// failure is only logged, so the parent receives nothing in that case.
        /// </summary>
        public ExeInstaller(NLog.LogFactory logFactory)
        {
            _logFactory = logFactory;
            _logger = NLog.LogManager.GetCurrentClassLogger();
            Receive<InstallProgram>(
                ip =>
                {
                    _logger.Info($"Устанавливаем {ip.Path}");
                    if (InstallProgram(ip))
                    {
                        _logger.Info(ip.Path + " установлен успешно");
                        Context.Parent.Tell(new DotnetWasInstalled());
                    }
                    else
                    {
                        _logger.Error($"{ip.Path} установка не удалась.");
                    }
                });
        }

        #region Methods

        /// <summary>
        /// Starts the file at program.Path with the arguments /S /Q and no window, waits up to 60
        /// seconds for it to finish, logs its exit code and any output, and treats only exit code 0
        /// as success.
        /// </summary>
        private bool InstallProgram(InstallProgram program)
        {
            System.Diagnostics.ProcessStartInfo startInfo = new();

            startInfo.UseShellExecute = false;
            startInfo.FileName = program.Path;
            startInfo.Verb = "runas";
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            startInfo.Arguments = "/S /Q";
            startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            var process = System.Diagnostics.Process.Start(startInfo);
            // Both output streams start reading before the wait begins. A child process that fills
            // a redirected pipe nobody is draining would otherwise block, and the wait would never
            // see it exit.
            var errorTask = process.StandardError.ReadToEndAsync();
            var outputTask = process.StandardOutput.ReadToEndAsync();
            process.WaitForExit(60000); 
            string error = errorTask.Result;
            string output = outputTask.Result;
            _logger.Info($"Код завершения: {process.ExitCode}");
            if (!string.IsNullOrEmpty(output))
                _logger.Info("Standart output: '" + output + "'");
            if (!string.IsNullOrEmpty(error))
                _logger.Info("Error output: '" + error + "'");
            if (process.ExitCode == 0)
            {
                return true;
            }
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Начать поиск Агента в локальной сети.
    /// </summary>
    public class FindNewAgentVersion
    {
        public Version Version { get; set; }
        public string FileName { get; set; }
        public long FileSize { get; set; }
        public bool IsWinRepository { get; set; }
    }

    public class InstallProgram
    {
        public string Path { get; set; }
    }

    public class RemoveFile
    {
        public string Path { get; set; }
    }
    public class SocketRequest
    {
        /// <summary>
        /// IsAgent and IsMonitor are not read by SocketCommunicationClient. It uses only Request,
        /// as the payload, and Sender, as the actor that receives the SocketRespose.
        /// </summary>
        public bool IsAgent { get; set; } = false;
        public bool IsMonitor { get; set; } = false;
        public string Request { get; set; }
        public IActorRef Sender { get; set; }
    }

    public class SearchFileInConsole
    {
        public string FileName { get; set; }
    }

    public class SocketRespose
    {
        public string Response { get; set; }
    }

    public class CheckNewAgentVersion { }

    public class GetSocketStatus
    {
        /// <summary>
        /// The status reply goes to Sender. When Sender is null, no reply is sent.
        /// </summary>
        public bool IsAgent { get; set; } = false;
        public bool IsMonitor { get; set; } = false;
        public IActorRef Sender { get; set; }
    }

    public class SendSocketStatus
    {
        public ClientStatus Status { get; set; }
        public IActorRef Sender { get; set; }
    }

    public class NotResponding { }

    public class Connect
    {
        public string Addres { get; set; } = default!;
        public string TargetServerName { get; set; } = default!;
        /// <summary>
        /// SocketCommunicationClient tries these ports in list order and keeps the first one that
        /// connects.
        /// </summary>
        public List<int> Ports { get; set; } = default!;
    }
}
