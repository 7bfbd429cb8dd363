using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Grpc.Net.Client;
using Welletec.GARVANEX.RepoSettings;

namespace Welletec.GARVANEX.Console.Data
{
	/// <summary>
	/// Сервис урока - предоставляет доступ к настройкам и списку репозиториев уроков
	/// </summary>
	public class ConsoleFileRepoService : RepoService
	{
		public ConcurrentDictionary<int, ConsoleFileRepository> Repos { get; set; } = new ();
		public int Count { get; set; }
		/// <summary>
		/// Возвращает используемые репозитории
		/// </summary>
		/// <returns></returns>
		public List<ConsoleFileRepository> UsedRepos() 
		{
			// A repository counts as used only when it is saved, in use, not removed and its
			// Enabled value is known and true. While Enabled is still null, meaning availability
			// is not yet determined, the repository is left out of every count, list and lookup
			// below.
			return Repos.Values.Where(r => r.Saved && r.Use && !r.Removed && r.Enabled.GetValueOrDefault()).ToList();
		}

		/// <summary>
		/// Возвращает репозиторий по Id
		/// </summary>
		/// <param name="id">Id репозитория</param>
		/// <returns></returns>
		public ConsoleFileRepository GetRepo(int id)
		{
			return Repos.Values.ToList().Find(r => r.Id == id);
		}

		/// <summary>
		/// Возвращает репозиторий по имени
		/// </summary>
		/// <param name="name">Имя репозитория</param>
		/// <returns></returns>
		public ConsoleFileRepository GetRepoByName(string name)
		{
			return Repos.Values.ToList().Find(repo => repo.Name == name);
		}
		/// <summary>
		/// Возвращает количество файлов уроков в результате сканирования репозиториев
		/// </summary>
		/// <returns></returns>
		public int GetFilesCount()
		{
			// Count is shared with GetScriptCount and holds whichever total was computed last.
			Count = 0;
			if (Repos != null && Repos.Count > 0)
			{
				foreach (ConsoleFileRepository repo in UsedRepos())
				{
					Count += repo.GetFilesCount();
				}
			}
			return Count;
		}

		/// <summary>
		/// Возвращает количество сценариев в результате сканирования репозиториев
		/// </summary>
		/// <returns></returns>
		public int GetScriptCount()
		{
			Count = 0;
			if (Repos != null && Repos.Count > 0)
			{
				foreach (ConsoleFileRepository repo in UsedRepos())
				if (repo != null) Count += repo.GetScriptCount();
				else
				{
						var logger = this.logger;
						if (logger != null)
							CommonData.LogErrorPlus(logger, $"AAAAAA! {nameof(ConsoleFileRepoService)}.{nameof(GetScriptCount)}: repo is null!!!");
                }
			}
			return Count;
		}

		/// <summary>
		/// Информация считана.
		/// </summary>
		public async Task Read()
		{
			// The semaphore keeps concurrent Read calls from overlapping. The update notification
			// is raised once, after all reads and still inside the lock, even when nothing was
			// read.
			await enbSemaphore.WaitAsync();
			try
			{
				if (Repos != null && Repos.Count > 0)
				{
					foreach (ConsoleFileRepository repo in UsedRepos())
					{
						await repo.Read("ConsoleFileRepoService(" + repo.Name + ")." + nameof(Read) + "(in cycle)");
					}
				}
				RaiseUpdateNotify(this, null, nameof(ConsoleFileRepoService) + "." + nameof(Read));			
			}
			finally
			{
				enbSemaphore.Release();
			}
		}

		/// <summary>
		/// Возвращает файлы уроков в результате сканирования репозиториев
		/// </summary>
		/// <param name="part">часть подстроки имени файла которая должна быть в имени или пути файла урока - для фильтрации по имени  </param>
		/// <returns></returns>
		public async Task<IList<FileRepoElement>> GetFiles(string part = "")
		{
			List<FileRepoElement> ret = new List<FileRepoElement>();
			if (Repos != null && Repos.Count > 0)
			{
				foreach (ConsoleFileRepository repo in UsedRepos())
				{
					ret.AddRange(await repo.GetFiles(null, part));
				}
			}
			return ret;
		}

		/// <summary>
		/// Возвращает файлы сценариев linux в результате сканирования репозиториев
		/// </summary>
		/// <param name="part">часть подстроки имени файла которая должна быть в имени или пути файла урока - для фильтрации по имени  </param>
		/// <returns></returns>
		public async Task<IList<FileRepoElement>> GetLinuxScripts(string part="")
		{
			List<FileRepoElement> ret = new List<FileRepoElement>();
			if (Repos != null && Repos.Count > 0)
			{
				foreach (ConsoleFileRepository repo in UsedRepos())
				{
					ret.AddRange(await repo.GetLinuxScripts(null, part));
				}
			}
			return ret;
		}

		public async Task<IList<FileRepoElement>> GetFile(string repoName, string relativeFilePath)
		{
			List<FileRepoElement> ret = new List<FileRepoElement>();
			if (Repos != null && Repos.Count > 0)
			{
				foreach (ConsoleFileRepository repo in UsedRepos())
				{
					// Every used repository whose name matches adds its results, so the list can
					// hold entries from several repositories.
					if (repo.Name.LikeAs(repoName))
					{
						ret.AddRange(await repo.GetFile(relativeFilePath));
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Возвращает полный путь к файлу урока по имени или относительному пути
		/// </summary>
		/// <param name="relativePath">Имя файла урока или относительный путь</param>
		/// <param name="repoName">Имя репозитория. Искать в определенном репозитории или во всех</param>
		/// <returns>Полный путь или относительный путь в зависимости от настроек глобального поиска по всем репозиториям</returns>
		public string GetFilePath(string relativePath, string repoName="")
		{
			if (Repos != null && Repos.Count > 0)
			{
				foreach (ConsoleFileRepository repo in UsedRepos())
				{
					// An empty repoName searches every used repository. The first non-empty path
					// wins, and ConcurrentDictionary gives no fixed enumeration order.
					if (repoName.Empty() || (!repoName.Empty() && repoName.Equals(repo.Name, StringComparison.InvariantCultureIgnoreCase)))
					{
						string filePath = repo.GetFilePath(relativePath);
						if (!filePath.Empty())
						{
							return filePath;
						}
					}
				}
			}
			// Returns an empty string, not null, when no repository knows the file.
			return String.Empty;
		}

		/// <summary>
		/// FullReady becomes true only after WithSettings has set Ready and every used repository
		/// has provided its data. With no repositories it is true as soon as Ready is set.
		/// </summary>
		public bool FullReady {
			get
			{
				if (!Ready) return false;
				if (Repos != null && Repos.Count > 0)
				{
					foreach (ConsoleFileRepository repo in Repos.Values.Where(r => r.Saved && r.Use && !r.Removed))
					{
						if (!repo.Enabled.HasValue)
						{
							//Доступность репозитория еще не определилась						
							return false;
						}
						if (repo.Enabled.GetValueOrDefault())
						{
							//Если репозиторий доступен, подчитали там все данные или нет 
							if (!repo.DataIsProvided)
							{
								//Что-то еще не готово в репозитории, поэтому вернем false порку
								//Чтобы не было ситуации, когда все наслаждаются прелестями работы системы, а она там внутри еще считывает информацию о репозиториях
								return false;
							}
						}
					}
				}
				return true;
			}
		} 

		/// <summary>
		/// Задать параметры из настроек. Можно задать необходимость пере - считать все данные по репозиториям.
		/// </summary>
		/// <param name="readAllData">Считать данные по репу</param>
		/// <returns></returns>
		public async Task WithSettings(bool readAllData = false)
		{
			if (repoSettingsService != null && (repoSettingsService.dbEnabled) && repoSettingsService.ReposSettings != null)
			{
				// The dictionary is rebuilt from scratch, so repositories no longer in the
				// settings disappear.
				Repos.Clear();
				foreach (KeyValuePair<int, RepositorySettings> stgs in repoSettingsService.ReposSettings)
				{
					RepositorySettings? stgs1 = stgs.Value;
					ConsoleFileRepositorySettings? settings = stgs1 as ConsoleFileRepositorySettings;
					if (settings != null)
					{
						ConsoleFileRepository fileRepo = new ConsoleFileRepository(settings, loggerFactory);
						// Each repository's events are forwarded with this service as sender, so
						// subscribers of the service see changes in any single repository.
						fileRepo.RepoUpdateNotify += (sender, eArgs) => { RaiseUpdateNotify(this, fileRepo, nameof(fileRepo.RepoUpdateNotify)); };
						fileRepo.RepoEnabledChangedNotify += (sender, eArgs) => { RaiseRepoEnabledChangedNotify(this, fileRepo); };
						fileRepo.RepoEnabledDefinedNotify += (sender, eArgs) => { RaiseRepoEnabledDefinedNotify(this, fileRepo); };
						fileRepo.ReadFinishNotify += (sender, eArgs) => { RaiseRepoReadNotify(this, fileRepo); };
						fileRepo.RepoRemovedNotify += (sender, eArgs) => { RaiseRemoveNotify(this, fileRepo); };
						// Entries are keyed by settings Id. On a duplicate Id the first repository
						// stays in the dictionary.
						Repos.TryAdd(settings.Id, fileRepo);
						if (readAllData)
						{
							// Location checks run one after another, so the start-up time grows
							// with the number of repositories.
							await fileRepo.CheckupLocation("FileRepoService." + nameof(WithSettings) + "(cycle)");
						}

					}
				}
				//Нет репозиториев - тоже работаем, правда толку мало
				Ready = true;
				// Ready is set even when there are no repositories, but only if the settings
				// database is enabled.
				if (readAllData)
				{
					RaiseUpdateNotify(this, null, nameof(ConsoleFileRepoService) + "." + nameof(WithSettings) + "(START)");
				}
			}
		}
		public ConsoleFileRepoService(RepositorySettingsService repoService, ILoggerFactory loggerFactory)
			: base(repoService, loggerFactory)
		{
			// The logger stays null without a factory, and GetScriptCount checks for this before
			// logging.
			logger = loggerFactory != null ? loggerFactory.CreateLogger<ConsoleFileRepoService>() : null;
			// WithSettings is not awaited, so the constructor can return while location checks are
			// still running. FullReady tells callers when data is complete.
			WithSettings(true);
		}

		/// <summary>
		/// Подписка на сервис, с которым работает консоль
		/// </summary>
		/// <param name="workSpace"></param>
		public void WorkSpaceSubscribe(WorkSpace workSpace)
		{
			workSpace.RepoRemovedNotify += OnWorkSpaceRepoRemovedNotify;
			workSpace.RepoAddNotify += OnWorkSpaceRepoAddNotify;
			workSpace.RepoUpdatedNotify += OnWorkSpaceRepoUpdatedNotify;
		}

		/// <summary>
		/// На обработку удаления репозитория, полученного через обработку DataBase Notify от БД
		/// </summary>
		/// <param name="sender">чей вызов</param>
		/// <param name="eArgs">Аргументы</param>
		private void OnWorkSpaceRepoRemovedNotify(object? sender, EventArgs eArgs)
		{
			int repoId;
			// Only notifications carrying an int Id are handled; any other payload is ignored.
			if (eArgs is DataEventArgs { EventData: int } args)
			{
				repoId = (int)args.EventData;
				ConsoleFileRepository fileRepo = Repos.Values.ToList().Find(r => r.Id == repoId);
				if (fileRepo != null)
				{
					// The repository stays in the dictionary here. Removal goes through its
					// settings, and the repository's RepoRemovedNotify is forwarded by the handler
					// wired when it was created.
					fileRepo.settings.Remove();
				}
			}
		}

		/// <summary>
		/// На обработку добавления репозитория, полученного через обработку DataBase Notify от БД
		/// </summary>
		/// <param name="sender">чей вызов</param>
		/// <param name="eArgs">Аргументы</param>
		private async void OnWorkSpaceRepoAddNotify(object? sender, EventArgs eArgs)
		{
			var repoId = 0;

			if (eArgs is DataEventArgs { EventData: int } args)
			{
				repoId = (int)args.EventData;

				var founded = Repos.Values
					.ToList().Find(r => r.Id == repoId);

				// A repository is added only when its Id is unknown, so a repeated add
				// notification does not replace a live repository.
				if (founded == null)
				{
					var foundedSettings = repoSettingsService?.ReposSettings.Values
						.ToList().Find(r => r.Id == repoId);

					// Nothing is added when the settings service is missing or the settings are
					// not console file settings.
					if (foundedSettings is ConsoleFileRepositorySettings s)
					{
						await Add(s);
					}
				}
			}

        }

		/// <summary>
		/// На обработку обновления репозитория, полученного через обработку DataBase Notify от БД
		/// </summary>
		/// <param name="sender">чей вызов</param>
		/// <param name="eArgs">Аргументы</param>
		private async void OnWorkSpaceRepoUpdatedNotify(object? sender, EventArgs eArgs)
		{
			var repoId = 0;

			if (eArgs is DataEventArgs { EventData: int } args)
			{
				repoId = (int)args.EventData;
				var foundedSettings = repoSettingsService?.ReposSettings.Values
					.ToList().Find(r => r.Id == repoId);

				if (foundedSettings is ConsoleFileRepositorySettings s)
				{
					var fileRepo = Repos.Values.ToList().Find(r => r.Id == repoId);

					if (fileRepo != null)
					{
						await UpdateRepo(s, $"{nameof(ConsoleFileRepoService)}.{nameof(OnWorkSpaceRepoUpdatedNotify)}");
					}
					else
					{
						// An update for an Id that is not loaded yet is treated as an add.
						await Add(s);
					}
				}
			}

		}

		/// <summary>
		/// Обновить настройки репозитория (используется, когда происходят изменения в записи репозитория через консоль)
		/// </summary>
		/// <param name="settings">Натройки</param>
		public async Task UpdateRepo(ConsoleFileRepositorySettings settings, string source)
        {
			// With an empty dictionary nothing happens and no message is written.
			if (Repos != null && Repos.Count > 0)
			{
				ConsoleFileRepository? fileRepo = Repos.Values.ToList().Find(r => r.Id == settings.Id);
				if (fileRepo != null)
				{
					// When Buf is set, only the location is checked again and the new settings are
					// not applied.
					if (settings.Buf)
						await fileRepo.CheckupLocation("FileRepoService." + nameof(UpdateRepo) + "(Reconnect)");
					else
					{
						CommonData.ConsoleInfo($"Репозиторий Id {settings.Id} найден. Это {fileRepo.Name}. Его параметры будут обновлены на {settings.StorageFolder.Path}");
						await fileRepo.UpdateSettings(settings, $"{nameof(ConsoleFileRepoService)}.{nameof(UpdateRepo)} << {source}", true);
					}
				}
                else
				{

					CommonData.ConsoleInfo($"Репозиторий Id {settings.Id} НЕ найден. Его параметры НЕ будут обновлены");

				}

			}
		}

		public async Task<ConsoleFileRepository> Add(ConsoleFileRepositorySettings settings)
		{
			ConsoleFileRepository fileRepo = new ConsoleFileRepository(settings, loggerFactory);
			fileRepo.RepoUpdateNotify += (sender, eArgs) => { RaiseUpdateNotify(this, fileRepo, nameof(fileRepo.RepoUpdateNotify)); };
			fileRepo.RepoEnabledChangedNotify += (sender, eArgs) => { RaiseRepoEnabledChangedNotify(this, fileRepo); };
			fileRepo.RepoEnabledDefinedNotify += (sender, eArgs) => { RaiseRepoEnabledDefinedNotify(this, fileRepo); };
			fileRepo.ReadFinishNotify += (sender, eArgs) => { RaiseRepoReadNotify(this, fileRepo); };
			fileRepo.RepoRemovedNotify += (sender, eArgs) => { RaiseRemoveNotify(this, fileRepo); };
			Repos.TryAdd(settings.Id, fileRepo);
			// Update is awaited before the notification, so subscribers see the repository after
			// its first update.
			await fileRepo.Update();
			RaiseUpdateNotify(this, fileRepo, "ConsolefileRepoService." + nameof(Add));
			return fileRepo;
		}
	}
}
