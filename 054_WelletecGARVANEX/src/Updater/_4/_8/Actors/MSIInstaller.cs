/*
 * Actor that installs a downloaded agent MSI, first negotiating with a running agent.
 * InstallProgram stores the file path. If the agent service is running, it sends a ReadyForUpdate
 * request through the parent's socket and waits 60 seconds; otherwise it updates at once. A
 * timeout re-offers, a "NoReadyForUpdate" reply re-offers after 5 minutes, and a "ReadyForUpdate"
 * reply updates. Update checks the signature with signtool, uninstalls the installed product and
 * installs the new package silently, writing log files beside it. It then asks the parent to
 * remove the file. The static Program.UpdateInProgress flag keeps two updates from overlapping.
 */
using Akka.Actor;
using Akka.Actor.Internal;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Updater._4._8.Actors.ActorMessages;
using Welletec.GARVANEX.Updater_4_8;
using WixToolset.Dtf.WindowsInstaller;
using NLog;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.ServiceProcess;
using System.Text.Json;
using System.Threading;

namespace Welletec.GARVANEX.Updater._4._8.Actors
{
	/// <summary>
	/// Инсталлятор MSI
	/// </summary>
	public class MSIInstaller : ReceiveActor, IWithTimers 
	{

		NLog.LogFactory _logFactory;
		NLog.ILogger _logger;
		/// <summary>
		/// Path from the latest InstallProgram; retries resend it and Update reads it.
		/// </summary>
		string _newAgentFilePath = string.Empty;

		/// <summary>
		/// Counts timeouts in a row; a socket reply resets it, and it only appears in the log.
		/// </summary>
		long _failSendMessageToAgentCount = 0;

		public ITimerScheduler Timers { get; set; }


		public MSIInstaller(NLog.LogFactory logFactory)
		{
			_logFactory = logFactory;
			_logger = LogManager.GetCurrentClassLogger();

			this.Receive<InstallProgram>(ip => {

				_newAgentFilePath = ip.Path;

				// если агент запущен то подождем пока он ответит
				// возможно надо будет предложить ему обновиться или подождать до того 
				if (AgentServiceStatus() == System.ServiceProcess.ServiceControllerStatus.Running)
				{
					_logger.Info("Агент работает, посылаем команду на обновление ..");

					AGENT_MESSAGE am = new AGENT_MESSAGE()
					{
						IsRequest = true,
						MessageType = "ReadyForUpdate",
						Message = string.Empty
					};

					string request = JsonSerializer.Serialize(am, CommonSerializeOptions.Get());
                     
					Context.Parent.Tell(new SocketRequest()
					{
						IsAgent = true,
						Sender = Self, 
						Request = request
					});

					// если не будет ответа запускаем процедуру обновления принудительно
					Timers.StartSingleTimer("WaitAgentResponse", new NotResponding(), TimeSpan.FromSeconds(60));
               }
				else
				{
					// до агента мы не достучались, он не запущен, просто обновляем агент
					_logger.Info("Агент был остановлен, обновляем!");
					Update();
				}
			});

			this.Receive<NotResponding>(nr => {
				_failSendMessageToAgentCount++;

				_logger.Info($"Агент не ответил на предложение обновиться {_failSendMessageToAgentCount} раз. Предлагаем еще раз..");
				// Sending InstallProgram again repeats the service status check, so an agent that
				// stopped meanwhile is updated directly.
				Self.Tell(new InstallProgram() { Path = _newAgentFilePath });
			});

			this.Receive<SocketRespose>(sr => {
				_failSendMessageToAgentCount = 0;

				// ответ от агента, сам обновляет агент
				AGENT_MESSAGE am = JsonSerializer.Deserialize<AGENT_MESSAGE>(sr.Response, CommonSerializeOptions.Get());

				// Replies of other types, or requests, change nothing, leaving the 60-second timer
				// to fire and re-offer.
				if (am != null)
				{
					if(am.IsRequest == false)
					{
						if(am.MessageType == "ReadyForUpdate")
						{
							_logger.Info("Агент ответил, что готов обновиться, обновляем!");
							Update();
						}
						if (am.MessageType == "NoReadyForUpdate")
						{
							_logger.Info("Агент ответил, что НЕ готов обновиться, пошлем ему предложение позже.. (через 5 мин)");
							// Replaces the pending timer with the same key, so only the 5-minute
							// wait remains.
							Timers.StartSingleTimer("WaitAgentResponse", new NotResponding(), TimeSpan.FromSeconds(300));
						}
					}
				}
			});
		}

		private void Update()
		{
			// Cancelled first so a late timeout cannot restart the offer after updating begins.
			Timers.Cancel("WaitAgentResponse");

			if(string.IsNullOrEmpty(_newAgentFilePath))
			{
				return;
			}

			if (Program.UpdateInProgress == true) return;

			FileInfo msiFile = new FileInfo(_newAgentFilePath);

			// проверяем существование файла.
			if (msiFile == null || msiFile.Exists == false)
			{
				_logger.Warn("Не удалось найти загруженный файл: '" + _newAgentFilePath + "'");

			}
			else
			{
				try
				{
					Program.UpdateInProgress = true;

					// Запуск проверки подписи
					using (Process process = new Process())
					{
						process.StartInfo.FileName = @"Utils\signtool.exe";
						process.StartInfo.Arguments = "verify /pa \"" + msiFile.FullName + "\"";
						process.StartInfo.CreateNoWindow = true;
						process.StartInfo.UseShellExecute = false;
						process.StartInfo.RedirectStandardOutput = true;
						process.StartInfo.RedirectStandardError = true;

						process.Start();
						string output = process.StandardOutput.ReadToEnd();
						string err = process.StandardError.ReadToEnd();
						// Success is judged only by the stdout prefix, not by the exit code;
						// WaitForExit comes after both streams are read to the end.
						process.WaitForExit(3000);

						// Удачная проверка
						if (output.StartsWith("Successfully verified:"))
						{
							//Обновление для боевой версии
							//Удаляем старую версию
							ProductInstallation proi = new ProductInstallation("{AF1FBC52-FF9F-41A3-8111-269B0CC0D909}");

							// The product is found by the fixed product code. If it is installed,
							// its cached local package is used to remove it, with a log such as
							// 1.0.29.uninstall.log next to the new file; REBOOT=R suppresses
							// reboots and REMOVE=ALL removes every feature.
							if (proi.IsInstalled)
							{
								_logger.Info($"Обновление: Удаление версии {proi.ProductVersion}" + "");
								Install(proi.LocalPackage, "REBOOT=R REMOVE=ALL", Path.Combine(msiFile.DirectoryName,$"{proi.ProductVersion}" + ".uninstall.log")); // удаление
							}

							// делаем паузу в пять сек чтобы процесс установщика переименовал папку GARVANEX и освободил ее
							System.Threading.Thread.Sleep(5000);

							//Установка новой версии
							_logger.Info("Обновление: Уcтановка новой версии " + msiFile.Name);
								// ADDLOCAL=ALL installs every feature locally; for Agent.msi the
								// log is Agent.install.log.
								Install(msiFile.FullName, "REBOOT=R ADDLOCAL=ALL", Path.Combine(msiFile.DirectoryName, Path.GetFileNameWithoutExtension(msiFile.Name) + ".install.log"));

							_logger.Info("Обновление: Успешно.\n\r");
						}
						else
						{
							// Неудачная проверка
							_logger.Error("Файл " + msiFile.FullName + " не прошел проверку цифровой подписи. Возможно он был модифицирован злоумышленниками.\n\r", LogLevel.Error);
						}
					}
				}
				catch (Exception ex)
				{
					_logger.Error("Обновление: Ошибки: " + ex.Message + "\n\r", LogLevel.Error);
					// сбросим признак автообновления чтобы была попытка проверить и обновиться снова, если все исправится
					Context.Parent.Tell(new RestartChecking());
				}
				finally
				{
					// The finally runs after a failed signature check too, so the downloaded file
					// is removed whenever it existed, and the flag is cleared for the next update.
					Program.UpdateInProgress = false;
                    Context.Parent.Tell(new RemoveFile() { Path = _newAgentFilePath });
                }

            }
		}

		/// <summary>
		/// Any exception, such as a service that is not installed, is reported as Stopped, so
		/// InstallProgram updates without asking.
		/// </summary>
		private ServiceControllerStatus AgentServiceStatus()
		{
			try
			{
				using (ServiceController sc = new ServiceController("Welletec-GARVANEX-Agent-v5.1"))
				{
					sc.Close();
					return sc.Status;
				}
			}
			catch
			{ }

			return ServiceControllerStatus.Stopped;
		}

		private void Install(String Msi, String Args, String Logfile)
		{
			// Installer UI and logging settings are process-wide, so they are switched to silent
			// and verbose for one call and then reset.
			Installer.SetInternalUI(InstallUIOptions.Silent);
			Installer.EnableLog(InstallLogModes.Verbose | InstallLogModes.PropertyDump, Logfile, true, false);
			// Установка/удаление
			Installer.InstallProduct(Msi, Args);
			Installer.EnableLog(0, null);
			Installer.SetInternalUI(InstallUIOptions.Default);

		}


	}
}
