using Welletec.GARVANEX.Grpc;
using Microsoft.Extensions.Logging;
using Proto;
using System.Diagnostics;
using WixToolset.Dtf.WindowsInstaller;
using Installer = WixToolset.Dtf.WindowsInstaller.Installer;
using Process = System.Diagnostics.Process;

namespace Welletec.GARVANEX.LinuxUpdater.Actors
{
    class UpdateApplicatorMSI : IActor
    {
        private string _newAgentFilePath = string.Empty;
        private PID? _agent = null;

        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started:
                    // Задаем точку агента, к нему пошлем сообщение о готовности апдейта агента
                    _agent = PID.FromAddress("127.0.0.1:7181", "$1/AgentMessageDispather");
                    break;
                case TellMakeUpdate msg:
                    // Забираем местоположение нового установщика из сообщения
                    Program.WriteLog($"Инициируем обновление агента .. ", LogLevel.Information);
                    _newAgentFilePath = msg.DownloadFilePath;
                    // Проверка установлена ли служба агента и активна ли она                    
                    if (AgentServiceStatus() == System.ServiceProcess.ServiceControllerStatus.Running)
                    {
                        // если служба установлена и активна - посылаем агенту сообщенеи о готовности обновиться
                        Program.WriteLog("Агент работает, посылаем команду на обновление ..", LogLevel.Information);
                        context.Request(_agent, new REQUESTAGENT_READYFORUPDATE { Empty = true }, context.Self);
                        // Устанавливаем ожидание 1 мин после которого пошлем за обновлением еще 1 раз, если реакции не будет
                        context.SetReceiveTimeout(TimeSpan.FromSeconds(60));
                    }
                    else
                    {
                        // AgentServiceStatus reports Stopped for any failure, including a missing
                        // service, so any status other than Running installs immediately.
                        Update();
                    }
                    break;
                case ReceiveTimeout:
                    // если активен таймаут ожидания реакции на обновления
                    if (_agent != null)
                    {
                        // The receive timeout remains armed, so this repeats after each further 60
                        // seconds without an answer until the reply cancels it.
                        context.Request(_agent, new REQUESTAGENT_READYFORUPDATE { Empty = true }, context.Self);
                        Program.WriteLog("Агент не ответил на предложение обновиться. Предлагаем еще раз..", LogLevel.Information);
                    }
                    break;
                case RESPONSEAGENT_READYFORUPDATE msg:
                    // отменяем таймаут
                    context.CancelReceiveTimeout();
                    Program.WriteLog("Агент готов обновиться.", LogLevel.Information);
                    Update();
                    break;
            }

            return Task.CompletedTask;
        }

        private void Update()
        {
            // Returns silently when no path has been received or another update already holds the
            // shared flag.
            if (string.IsNullOrEmpty(_newAgentFilePath) || Program.UpdateInProgress) return;
            FileInfo? _agentNewFile = new FileInfo(_newAgentFilePath);

            if (_agentNewFile == null || !_agentNewFile.Exists)
            {
                // A missing download logs a warning and returns before the flag is set, so nothing
                // needs resetting.
                Program.WriteLog($"Не удалось найти загруженный файл: '{_newAgentFilePath}'", LogLevel.Warning);
                return;
            }

            try
            {
                // Запускаем процесс установки
                Program.UpdateInProgress = true;
                // проверяем цифровую подпись
                using (Process _proc = new Process())
                {
                    // Relative path, resolved against the process's current directory, so signtool
                    // must sit in a Utils folder there.
                    _proc.StartInfo.FileName = @"Utils\signtool.exe";
                    // /pa verifies with the default Authenticode policy; the path is quoted so
                    // spaces in it survive.
                    _proc.StartInfo.Arguments = $"verify /pa \"{_agentNewFile.FullName}\"";
                    _proc.StartInfo.CreateNoWindow = true;
                    _proc.StartInfo.UseShellExecute = false;
                    _proc.StartInfo.RedirectStandardOutput = true;
                    _proc.StartInfo.RedirectStandardError = true;
                    _proc.Start();
                    // Both redirected streams are read to their end before WaitForExit; the result
                    // of the 3000 ms wait is not checked.
                    string _outtext = _proc.StandardOutput.ReadToEnd();
                    string _errtext = _proc.StandardError.ReadToEnd();
                    _proc.WaitForExit(3000);

                    // Success is judged only by the start of standard output; the exit code and
                    // stderr text are not consulted, and any other output skips the install and
                    // logs an error.
                    if (_outtext.StartsWith("Successfully verified:"))
                    {
                        // проверяем ver установленного пакета
                        var _app = new ProductInstallation("{AF1FBC52-FF9F-41A3-8111-269B0CC0D909}");
                        
                        // Если пакет установлен - сначала его удаляем                        
                        if (_app.IsInstalled)
                        {
                            Program.WriteLog($"Обновление: Удаление версии {_app.ProductVersion}", LogLevel.Information);
                            Install(_app.LocalPackage, "REBOOT=R REMOVE=ALL", Path.Combine(_agentNewFile.DirectoryName!, $"{_app.ProductVersion}.uninstall.log"));
                        }

                        // Небольшая задержка на реконфигурацию
                        Thread.Sleep(5000);

                        // устанавливаем новую версию
                        Program.WriteLog($"Обновление: Уcтановка новой версии {_agentNewFile.Name}", LogLevel.Information);
                        // ADDLOCAL=ALL installs every feature locally; for a download named
                        // Agent-2.0.msi the log is Agent-2.0.install.log in the same folder.
                        Install(_agentNewFile.FullName, "REBOOT=R ADDLOCAL=ALL", Path.Combine(_agentNewFile.DirectoryName!, $"{Path.GetFileNameWithoutExtension(_agentNewFile.Name)}.install.log"));
                        // Reached only after InstallProduct returns; a failing install throws
                        // instead, skipping this line and landing in the catch below.
                        Program.WriteLog("Обновление: Успешно.\n\r", LogLevel.Information);
                    }
                    else
                    {
                        Program.WriteLog($"Файл {_agentNewFile.FullName} не прошел проверку цифровой подписи. Возможно он был модифицирован злоумышленниками.\n\r", LogLevel.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                Program.WriteLog($"Обновление: Ошибки: {ex.Message}\n\r", LogLevel.Error);
            }
            finally
            {
                // Cleared in finally so an exception cannot leave the shared flag set for later
                // updates.
                Program.UpdateInProgress = false;
            }
        }

        // Опредяем состояние сервиса агента
        private System.ServiceProcess.ServiceControllerStatus AgentServiceStatus()
        {
            try
            {
                // Any failure, such as the service not existing, falls through to the Stopped
                // default below.
                using (var _service = new System.ServiceProcess.ServiceController("WelletecCSCv5Agent"))
                {
                    _service.Close();
                    return _service.Status;
                }
            }
            catch { }
            return System.ServiceProcess.ServiceControllerStatus.Stopped;
        }
        /// <summary>
        /// Runs one silent Windows Installer operation, appending a verbose log with a property
        /// dump to Logfile. It then turns logging off and restores the default UI, so later
        /// installer calls in the process start from the usual settings.
        /// </summary>
        private void Install(string Msi, string Args, string Logfile)
        {
            Installer.SetInternalUI(InstallUIOptions.Silent);
            Installer.EnableLog(InstallLogModes.Verbose | InstallLogModes.PropertyDump, Logfile, true, false);
            Installer.InstallProduct(Msi, Args);
            Installer.EnableLog(InstallLogModes.None, (string?)null);
            Installer.SetInternalUI(InstallUIOptions.Default);
        }
    }
}
