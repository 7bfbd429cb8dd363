/*
 * Actor that decides whether the installed agent is older than the version offered for download. A
 * FindNewAgentVersion stores the offered version and file data. If the agent service is installed,
 * it then asks the parent to send a version request over the socket and arms a 15-second timer. A
 * socket reply cancels the timer. A timeout or a missing service instead reads the version from
 * the agent's config file and feeds it back to this actor as a made-up reply. Every reply ends in
 * ProcessAgentMessage, which compares against the stored fields, so FindNewAgentVersion must come
 * first.
 */
using Akka.Actor;
using Akka.Actor.Internal;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Updater._4._8.Actors.ActorMessages;
using Welletec.GARVANEX.Updater._4._8.Static;
using System;
using System.IO;
using System.ServiceProcess;
using System.Text.Json;
using NLog;
using Akka.Util;
using System.Text.Json.Nodes;
using Welletec.GARVANEX.Updater_4_8;
using Welletec.GARVANEX.Updater._4._8.Actors;

namespace Welletec.GARVANEX.Updater._4._8.Actors
{
	public class AgentVersionComparer : ReceiveActor, IWithTimers
	{
		NLog.LogFactory _logFactory;
		NLog.ILogger _logger;
		/// <summary>
		/// Starts at 0.0, so a reply handled before any FindNewAgentVersion never triggers a
		/// download.
		/// </summary>
		Version _newVersion = new Version();
		string _fileName = string.Empty;
		long _fileSize;
		bool _fromRepository;

		public ITimerScheduler Timers { get; set; }

		public AgentVersionComparer(LogFactory logFactory)
		{
			_logFactory = logFactory;
			_logger = LogManager.GetCurrentClassLogger();

			this.Receive<FindNewAgentVersion>(nav =>
			{
				Compare(nav);
			});

			this.Receive<AgentNotInstall>(ani => {
				_logger.Info("Агент не установлен.");
				GetVersion();
			});

			this.Receive<NotResponding>(anr => {
				_logger.Info("Агент не ответил на запрос через сокет.");
				GetVersion();
			});
			this.Receive<AGENT_MESSAGE>(am => ProcessAgentMessage(am));
               
			this.Receive<SocketRespose>(sr => { 
				// Cancelling first keeps the 15-second fallback from also reading the config and
				// producing a second comparison.
				Timers.Cancel("WaitAgentResponse");
				AGENT_MESSAGE am = System.Text.Json.JsonSerializer.Deserialize<AGENT_MESSAGE>(sr.Response, CommonSerializeOptions.Get());
				ProcessAgentMessage(am);            
			});
		}

		/// <summary>
		/// Only replies (IsRequest false) of type "version", in any letter case, are acted on;
		/// Message must be version text or the Version constructor throws. Example: installed
		/// "1.0.29" against offered 1.0.30 compares 29 &lt; 30 in the third part and sends
		/// DownloadFile with the stored file data.
		/// </summary>
		private void ProcessAgentMessage(AGENT_MESSAGE am)
		{
			if (am.IsRequest == false)
			{
				if (am.MessageType.ToLower() == "version")
				{
					Version currentVersion = new Version(am.Message);

					if (currentVersion < _newVersion)
					{
						_logger.Info($"Агент нужно обновить с версии {currentVersion} до новой версии {_newVersion}");
						Context.Parent.Tell(new DownloadFile() { FileName = _fileName, FileSize = _fileSize, Version = _newVersion, IsWinRepository = _fromRepository});
					}
					else
					{
						_logger.Info($"Агент не нуждается в обновлении {currentVersion} до новой версии {_newVersion}\n\r");
					}
				}
			}
		}

		private void Compare(FindNewAgentVersion nav)
		{
			// Kept in fields because the reply arrives later as a separate message and must be
			// compared with this offer.
			_newVersion = nav.Version;
			_fileName = nav.FileName;
			_fileSize = nav.FileSize;
			_fromRepository = nav.IsWinRepository;

			_logger.Info($"Последняя версия доступная для загрузки: {_newVersion}");

			AGENT_MESSAGE am = new AGENT_MESSAGE()
			{
				IsRequest = true,
				MessageType = "version",
				Message = string.Empty
			};

			if (WinExecuter.CheckAgentServiceInstalled())
			{
				_logger.Info("Спрашиваем версию у агента ..");
				// продернем до агента, если ответ придет, то идем дальше по сообщениям
				string request = System.Text.Json.JsonSerializer.Serialize(am, CommonSerializeOptions.Get());
				Context.Parent.Tell(new SocketRequest()
				{ 
					Sender = Self,
					IsAgent = true, 
					Request = request
				});

				// Akka replaces a running timer with the same key, so a repeated offer restarts
				// the 15-second wait.
				Timers.StartSingleTimer("WaitAgentResponse", new NotResponding(), TimeSpan.FromSeconds(15));
			}
			else
			{
				// Goes through the mailbox to the AgentNotInstall handler, which reads the version
				// locally; with no service that is 0.0, so any real offer is newer.
				Self.Tell(new AgentNotInstall());
			}
		}

		/// <summary>
		/// Wraps the locally found version as a non-request reply so it takes the same path as an
		/// answer from the agent.
		/// </summary>
		private void GetVersion()
		{
			Version AgentVersion = GetAgentVersionFromConfig();

			AGENT_MESSAGE am = new AGENT_MESSAGE() 
			{ 
				IsRequest = false,
				MessageType = "version",
				Message = AgentVersion.ToString()
			};
			
			Self.Tell(am); 
		}

		/// <summary>
		/// Returns 0.0 when the service is missing, the file is absent or unreadable, the section
		/// is absent, or its parsing throws.
		/// </summary>
		private System.Version GetAgentVersionFromConfig()
		{
			_logger.Info("Проверяем наличие установленного агента.");

			if (WinExecuter.CheckAgentServiceInstalled() == false) //если агент не установлен то и проверять версию не будем
			{
				_logger.Info("Служба агента не установлена.");
				return new Version();
			}
			else
			{
				_logger.Info("Служба агента установлена.");
			}

			String anAgentConfig = GetProductConfigPath(new string[] { "GARVANEX", "Agent", "agent.json" });

			_logger.Info("Пытаемся получить версию из файла конфигурации.");

			var config = GetJsonFromFile(anAgentConfig);

			AgentSettings agent = null;
			if (config != null)
			{
				string childSectionKey = "AgentSettings";

				try
				{
					if (config.TryGetPropertyValue(childSectionKey, out var x))
					{
						// The section is turned back into text and parsed with default options, so
						// property names must match case exactly, e.g. "VersionGARVANEX".
						string json = x?.ToString() ?? "";
						agent = JsonSerializer.Deserialize<AgentSettings>(json);
						_logger.Info($"Установленная версия агента: {agent?.Version}");
					}
				}
				catch (Exception ex)
				{
					_logger.Info(ex.ToString());
					// Empty settings give Version 0.0 because VersionGARVANEX is empty.
					agent = new AgentSettings();
				}
			}

			// A missing section, or a section holding JSON null, leaves agent null and also yields
			// 0.0.
			return agent?.Version ?? new Version();
		}

		private JsonObject GetJsonFromFile(string fileName)
		{
			_logger.Info("Чтение конфигурации Агента из файла " + fileName + "...");

			if (!File.Exists(fileName))
			{
				_logger.Info("Файл " + fileName + " не найден.");
				return null;
			}

			JsonObject config;
			try
			{
				config = JsonSerializer.Deserialize<JsonObject>(File.ReadAllText(new FileInfo(fileName).FullName));
			}
			catch (Exception ex)
			{
				_logger.Info(ex.ToString());
				return null;
			}

			_logger.Info("Чтение завершено.");

			return config;
		}

		/// <summary>
		/// <para><u>Путь к файлу продукта</u></para>
		/// <para><br/> корневая папка c:\ProgramData\WELLETEC\ <br/></para>
		/// </summary>
		/// 
		/// можно указать дополнительные уровни относительно корневой папки
		public static string GetProductConfigPath(string[] parts)
		{
			var OS = (int)Environment.OSVersion.Platform;

			string path = string.Empty;

			// For { "GARVANEX", "Agent", "agent.json" } this gives
			// C:\ProgramData\WELLETEC\GARVANEX\Agent\agent.json. An empty array returns the root folder
			// itself.
			path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "WELLETEC");

			if (parts.Length > 0)
			{
				parts = UpCommonFunc.AppendToStart<string>(ref parts, path);
				path = Path.Combine(parts);
			}

			return path;
		}
	}

}
