/*
 * Actor that checks for the .NET 8 runtime and the ASP.NET Core 8 runtime under Program
 * Files\dotnet\shared before the agent version check. On CheckDotnet, if both are present, it
 * tells the parent CheckNewAgentVersion. Otherwise it asks the parent to search for an installer
 * for each missing runtime and counts the requests. Each DotnetWasInstalled lowers the count, and
 * at zero the check runs again, so the version check starts only once every runtime is found.
 */
using Akka.Actor;
using Akka.Actor.Internal;
using Welletec.GARVANEX.Updater._4._8.Actors.ActorMessages;
using Welletec.GARVANEX.Common;
using Microsoft.Win32;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;

namespace Welletec.GARVANEX.Updater._4._8.Actors
{
	// Проверка наличия нужных версий .net
	public class DotNetChecker : ReceiveActor
	{

		private NLog.LogFactory _logFactory;
		private NLog.ILogger _logger;
		/// <summary>
		/// Installer searches requested but not yet confirmed; only an exact return to zero
		/// triggers the recheck.
		/// </summary>
		int _needToInstall = 0;
		List<DotnetCheckElement> _dotnetcheckList = new List<DotnetCheckElement>() {
			new DotnetCheckElement(DotnetType.NETCore, 8),
            new DotnetCheckElement(DotnetType.AspNetCore, 8)
        };

		public DotNetChecker(NLog.LogFactory loggerFactory)
		{
			_logFactory = loggerFactory;
			_logger = _logFactory.GetCurrentClassLogger();

			this.Receive<CheckDotnet>(d =>
			{
				if (CheckDotnetList())
				{
					Context.Parent.Tell(new CheckNewAgentVersion(), Self);
				}
			});

			this.Receive<DotnetWasInstalled>(d => {
				_needToInstall--;
                if (_needToInstall == 0)
				{
					//создадим задержку на 3 сек и пошлем сообщение за подтверждением, что все устанновлено
					_needToInstall = 0;
				}

				if (_needToInstall == 0)
				{
                    // Blocks this actor for 3 seconds, so no other message is processed meanwhile.
                    System.Threading.Tasks.Task.Delay(3000).Wait();
                    Self.Tell(new CheckDotnet());
                }

			});

		}


		private bool CheckDotnetList()
		{
			_logger.Debug("Проверяем наличие .net ..");

			bool isAllVersionInstalled = true;

			foreach (DotnetCheckElement element in _dotnetcheckList)
			{
				bool installed = DotNetCheck(element.dotnetType, element.version);

				//если одна из версий та что нам нужна не установлена то отправим заявку на установку
				if (installed == false)
				{
					isAllVersionInstalled = false;

					string FileFilter = string.Empty;
					switch (element.dotnetType)
					{
						case DotnetType.NETCore:
							// For version 8 the mask is "dotnet-runtime-8.*.exe".
							FileFilter = $"dotnet-runtime-{element.version}.*.exe";
							break;
						case DotnetType.AspNetCore:
							FileFilter = $"aspnetcore-runtime-{element.version}.*.exe";
							break;
						case DotnetType.WindowsDesktop:
							FileFilter = $"windowsdesktop-runtime-{element.version}.*.exe";
							break;
					}

					_logger.Warn("Отсутсвует {}", element.dotnetType);

					_needToInstall++;
					Context.Parent.Tell(new SearchFileInConsole() { FileName = FileFilter });
				}
			}

			if (isAllVersionInstalled)
			{
                _logger.Info("Нужные версии .net установлены.");
            }

			return isAllVersionInstalled;
		}

		private bool DotNetCheck(DotnetType dotnetType, int version)
		{
			// Enum names map to shared framework folders, e.g. NETCore gives
			// Microsoft.NETCore.App.
			string shared = "Microsoft." + dotnetType.ToString() + ".App";

			string dotnetpath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "dotnet", "shared", shared);

			_logger.Info("Директория поиска дотнет: " + dotnetpath);

			if (Directory.Exists(dotnetpath))
			{ 
				foreach(String directory in Directory.GetDirectories(dotnetpath))
				{
					// Prefix match on the folder name: for 8, a folder "8.0.11" counts as
					// installed.
					if(Path.GetFileName(directory).StartsWith(version.ToString()))
					{
						return true;
					}
				}
			}

			return false;
		}

	}
}
