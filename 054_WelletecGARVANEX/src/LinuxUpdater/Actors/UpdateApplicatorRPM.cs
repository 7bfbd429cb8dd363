using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.LinuxUpdater.Static;
using Microsoft.Extensions.Logging;
using Proto;

namespace Welletec.GARVANEX.LinuxUpdater.Actors
{
    public class UpdateApplicatorRPM : IActor
    {
        /// <summary>
        /// Name of the service whose activity decides between asking the agent first and installing
        /// immediately.
        /// </summary>
        private string _service = "welletec-garvanex-agent";
        private string _newAgentFilePath = string.Empty;
        private PID? _agent = null;
        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started:
                    // Set on Started, before any user message, so the Request calls below have an
                    // address.
                    _agent = PID.FromAddress("127.0.0.1:7181", "$1/AgentMessageDispather");
                    break;
                case TellMakeUpdate msg:
                    Program.WriteLog("Инициируем обновление агента", LogLevel.Information);
                    _newAgentFilePath = msg.DownloadFilePath;
                    // Проверка установлена ли служба агента и активна ли она                    
                    if (LinuxExecuter.CheckServiceActiv(_service, Program.Logger))
                    {
                        // если служба установлена и активна - посылаем агенту сообщенеи о готовности обновиться
                        Program.WriteLog("Агент работает, посылаем команду на обновление ..", LogLevel.Information);
                        // The answer returns to this actor as RESPONSEAGENT_READYFORUPDATE; the
                        // receive timeout armed next handles silence.
                        context.Request(_agent, new REQUESTAGENT_READYFORUPDATE { Empty = true }, context.Self);
                        // Устанавливаем ожидание 1 мин после которого пошлем за обновлением еще 1 раз, если реакции не будет
                        context.SetReceiveTimeout(TimeSpan.FromSeconds(60));
                    }
                    else
                    {
                        // With no active service there is no agent to ask, so the install runs
                        // without waiting.
                        Update();
                    }
                    break;
                case ReceiveTimeout:
                    // если активен таймаут ожидания реакции на обновления
                    if (_agent != null)
                    {
                        // The timeout stays armed, so this request is re-sent after every further
                        // 60 seconds of silence until the reply cancels it.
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
            Program.WriteLog("\t--> Update <--", LogLevel.Information);
            // Returns silently when no path has arrived or any update already holds the shared
            // flag.
            if (string.IsNullOrEmpty(_newAgentFilePath) || Program.UpdateInProgress) return;
            bool _error = false;
            try
            {
                Program.UpdateInProgress = true;

                var _comand = string.Empty;
                // Single quotes around the path, with each embedded quote turned into '\'', keep
                // it one shell argument: a'b becomes 'a'\''b'. The query output is only logged and
                // does not affect the install.
                _comand = $"rpm -qiR '{_newAgentFilePath.Replace("'", "'\\''")}'";
                Program.WriteLog(_comand, LogLevel.Information);
                var _comandResult = LinuxExecuter.RunBashCommand(_comand);
                Program.WriteLog($"\n\r{_comandResult.Result}", LogLevel.Information);

                // если установлен старый инст. (через sh) - необходимо его удалить
                UCResult? _removeResult = null;
                // The removal result is only logged; a failed removal does not prevent the install
                // below.
                if (LinuxExecuter.CheckAgentInstalledByServiceFile(Program.Logger))
                {
                    Program.WriteLog($"Удаляем старую версию", LogLevel.Information);
                    _removeResult = LinuxExecuter.Remove("welletec-garvanex-agent", Program.Logger);
                    Program.WriteLog($"\n\rКоманда: {_removeResult.Command}\n\rРезультат: '{_removeResult.Result}'\n\rОшибки:{_removeResult.Error}", LogLevel.Information);
                }

                // Установка пакета
                _removeResult = LinuxExecuter.Install(_newAgentFilePath, Program.Logger);
                // Only the install result sets the error flag reported in the final log line.
                if (_removeResult.IsError)
                {
                    Program.WriteLog($"Comand: {_removeResult.Command}\n\rError: {_removeResult.Error}", LogLevel.Error);
                    _error = true;
                }
                else
                {
                    Program.WriteLog($"Команда: {_removeResult.Command}\n\rРезультат: {_removeResult.Result}", LogLevel.Information);
                }
            }
            catch (Exception ex)
            {
                Program.WriteLog($"Ошибка во время попутки установки: {ex.Message}", LogLevel.Error);
                _error = true;
            }
            finally
            {
                // Reset in finally so an exception cannot leave the shared flag set and block
                // later updates.
                Program.UpdateInProgress = false;
                string _m = _error ? "с ошибками" : "без ошибок";
                Program.WriteLog($"Установка завершена {_m}\n\r", LogLevel.Information);
            }
        }
    }
}
