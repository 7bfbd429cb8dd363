using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using System;
using System.Linq;
using System.Text;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
	/// <summary>
	/// Команда удаления файла или пакета из репозитория
	/// </summary>
	public class RemoveFile : BaseCommand
	{
		#region Implementation of BaseCommand.

		/// <summary>
		/// True when the whole package containing the target file is removed, false for a single
		/// file with its descriptor.
		/// </summary>
		private bool _isDirectory;

		/// <summary>
		/// Used only by ToString. For a package it is the number of files found before deletion.
		/// For a single file it is always 2 (the file and its JSON descriptor), whether or not
		/// either existed.
		/// </summary>
		private int _filesDeleteCount;

		/// <summary>
		/// Описание команды
		/// </summary>
		#region CommandDescription - Описание команды
		public override string CommandDescription { get; set; } = "Удаление пакета из репозитория";
		#endregion CommandDescription

		/// <summary>
		/// Посылать ли уведомление консольным приложениям.
		/// </summary>
		#region SendMessageToConsoleAfterRemove - Посылать ли уведомление консольным приложениям.
		public bool IsSendMessageToConsole { get; set; } = true;
		#endregion SendMessageToConsoleAfterRemove

		/// <summary>
		/// Обновлять ли json-описаетель директории после удаления.
		/// </summary>
		#region UpdateJsonInDirectoryAfter - Обновлять ли json-описаетель директории после удаления. 
		public bool UpdateJsonInDirectoryAfter = true;
		#endregion UpdateJsonInDirectoryAfter

		#region _targetFile - 
		private string _targetFile = string.Empty;
		#endregion _targetFile

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="repository">Репозиторий в котором производим операцию</param>
		/// <param name="user">Пользователь от имени которого выполняется операция</param>
		/// <param name="targetFile">Полный путь к удаляемому пакету.</param>
		/// <param name="isDirectory">Удаляется ли пакет целиком или отдельный файл. True - пакет целиком.</param>
		public RemoveFile(RepositoryModel repository, UserModel user, string targetFile, bool isDirectory) : base(repository, user)
		{
			_targetFile = targetFile;
			_isDirectory = isDirectory;
			if (_isDirectory)
				CommandDescription = "Удаление пакета " + Path.GetFileName(RUCommonFunc.GetPackageDirectory(Repository.Path, _targetFile)) + " из репозитория";
			else
				CommandDescription = "Удаление файла " + _targetFile + " из репозитория";
		}

		/// <summary>
		/// Removes either the package that holds the target file or one file with its same-named
		/// .json descriptor. It then updates the repository model and notifies consoles unless
		/// IsSendMessageToConsole is false. Any exception ends in a failed result whose message is
		/// also appended to CommandDescription.
		/// </summary>
		public override CommandResult Execute()
		{
			if (CheckCancellationToken(out CommandResult ct_res)) return ct_res;
			CommandResult result = default;
			Logger?.LogDebug("Удаляем файл: {}. удаление пакета? {} ", _targetFile, _isDirectory);
			try
			{
				//Если удаляем пакет
				var directoryPath = Path.GetDirectoryName(_targetFile) ?? string.Empty;
				// If the file's folder is itself immutable, or the path has no folder, a package
				// request falls through to the single-file branch.
				if (_isDirectory && !IsImutable(directoryPath))
				{
					// Climbs to the highest non-immutable ancestor. For example, if Repo\Products
					// is immutable, Repo\Products\Pkg\1.0 gives Repo\Products\Pkg.
					directoryPath = GetPackageRoot(directoryPath);
					if (Directory.Exists(directoryPath))
					{
						// The list is taken before deletion because these paths are needed
						// afterwards to drop each entry from the repository model.
						string[]? S = Directory.GetFiles(directoryPath, "*.*", SearchOption.AllDirectories);
						_filesDeleteCount = S.Length;
						Logger?.LogDebug("Файлов для удаления: {}", _filesDeleteCount);
						//Удаляем пакет
						string tempRemoveDirectroyPath = Path.Combine(Path.GetDirectoryName(directoryPath), "_for_remove_" + Path.GetFileName(directoryPath));
						// After the move, the package path is gone in one step. A failed recursive
						// delete leaves its remains under the _for_remove_ name. Directory.Move
						// throws if a folder with that name already exists.
						Directory.Move(directoryPath, tempRemoveDirectroyPath);
						Directory.Delete(tempRemoveDirectroyPath, true);
						//Обновляем репозиторий
						foreach (var item in S)
							Repository.RemoveStorageItemBySharePath(item);

						Logger?.LogDebug("Пакет {} удален", directoryPath);
						//Запускаем перечитывание репозитория для обновления данных в пакете.
						var readCommand = new ReadRepository(Repository, User);
						// A full reread rebuilds package-level data that the removed files
						// contributed to.
						CommandDriver.CommandExecution(readCommand);
					}
				}
				else
				{
					// The descriptor has the same base name in the same folder, e.g. fix.msp gives
					// fix.json.
					string jsonFileName = Path.GetFileNameWithoutExtension(_targetFile) + ".json";
					string jsonFilePath = Path.Combine(Path.GetDirectoryName(_targetFile) ?? "", jsonFileName);
					if (File.Exists(_targetFile))
						File.Delete(_targetFile);
					if (File.Exists(jsonFilePath))
						File.Delete(jsonFilePath);
					_filesDeleteCount = 2;
					//Проверяем не осталась ли пустая версия
					var curDirectoryPath = directoryPath;
					// Deletes folders that became empty, walking upward. It stops at the first
					// folder that is missing, still has content, or is immutable.
					while (!IsImutable(curDirectoryPath))
					{
						if (Directory.Exists(curDirectoryPath))	//директория существут
							if (!string.IsNullOrEmpty(curDirectoryPath) && Directory.GetFiles(curDirectoryPath).Length == 0 && Directory.GetDirectories(curDirectoryPath).Length == 0)	//верося пустая
								if (!IsImutable(curDirectoryPath)) //не является папкой репо.
								{
									Logger?.LogDebug("В директории " + curDirectoryPath + " больше не обнаружено ни папок ни файлов, удаляем пустую папку");
									Directory.Delete(curDirectoryPath);
								}
								else
									break;
							else
								break;
						else
							break;
						// Path.GetDirectoryName returns null above a root, and IsImutable treats
						// null as immutable, so the walk ends.
						curDirectoryPath = Path.GetDirectoryName(curDirectoryPath);
					}
					//Удаляем файл из репозитория
					Repository.RemoveStorageItemBySharePath(_targetFile);
					// The folder descriptor is rebuilt only if the folder survived the
					// empty-folder pruning.
					if (Directory.Exists(directoryPath) && UpdateJsonInDirectoryAfter)
					{//Обновить JSON-описатель директории.
						var updateJsonDirectoryCommand = new UpdateJsonInDirectory(Repository, User, directoryPath, false) { IsSubCommand = true };
						CommandDriver.SubCommandExecution(updateJsonDirectoryCommand);
					}
					Logger?.LogDebug("Файл {} удален, JSON-описатель {} удален.", _targetFile, jsonFilePath);
				}

				//Если не запрещено - отправляем на клиент уведомление о том, что что-то удалено.
				if (IsSendMessageToConsole)
				{
					// A null item means the notification carries no storage item, and the archive
					// filter in SendMessageAllConsole lets it through.
					var sendMessageToConsoleCommand = new SendMessageAllConsole(Repository, User, null)
					{
						NotifyType = Communication.WIN_REPO_SERVICE_NOTIFY.remove,
						NotifyDescription = "Из репозитория удалены файлы.",
					};
					CommandDriver.SubCommandExecution(sendMessageToConsoleCommand);
				}

				result.IsExecute = true;
			}
			catch (Exception ex)
			{
				result.IsExecute = false;
				result.ErMess = ex.Message;
				Logger?.LogError("Ошибка при удалении файла '{}':\n\t{}", _targetFile, ex);
				CommandDescription += " Ошибка при удалении файла '" + _targetFile + "'";
				return result;
			}
			return result;
		}

		/// <summary>
		/// Missing write access fails with IsBreak set to false. An empty target fails with IsBreak
		/// left at its default.
		/// </summary>
		public override CommandResult Validate()
		{
			if (CheckCancellationToken(out CommandResult ct_res)) return ct_res;
			CommandResult result = new() { IsExecute = true };
			if (!Repository.IsCanWrite)
			{
				result.IsExecute = false;
				result.IsBreak = false;
				result.ErMess = "Недостаточно прав для записи в репозиторий.";
				CommandDescription += " " + result.ErMess;
				return result;
			}
			if (string.IsNullOrEmpty(_targetFile))
			{
				result.IsExecute = false;
				result.ErMess = "Не указан файл для удаления.";
				CommandDescription += " " + result.ErMess;
			}
			return result;
		}
		#endregion Implementation of BaseCommand.

		#region Private methods.
		/// <summary>
		/// Проверка, является ли указанный путь неизменяемым.
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		private bool IsImutable(string path)
		{
			// Null or empty counts as immutable, which ends both upward walks.
			if (string.IsNullOrEmpty(path))
				return true;
			//Проверка названий папок
			path = path.ToUpper();
			foreach (var d in RUCommonFunc.GetImutablePath())
			{
				var imutablePath = Path.Combine(this.Repository.Path, d).ToUpper();
				if (imutablePath == path || path == this.Repository.Path.ToUpper())
					return true;
			}
			return false;
		}

		/// <summary>
		/// Корневую директорию пакета по имени файла внутри пакета.
		/// </summary>
		/// <param name="path">Путь к файлу внутри пакета.</param>
		/// <returns>Если это не пакет, то возвращает исходный путь.</returns>
		private string GetPackageRoot(string path)
		{
			// If the given path is already immutable, it is returned unchanged.
			var result = path;
			for (var nextPath = path; !IsImutable(nextPath); nextPath = Path.GetDirectoryName(nextPath) ?? string.Empty)
				result = nextPath;
			return result;
		}

		#endregion Private methods.

		/// <summary>
		/// Отображение объекта командной строкой (для лога).
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("RemoveFile (Файл: ");
			sb.Append(Path.GetFileName(_targetFile));
			if (_isDirectory)
			{
				sb.Append(", удален пакет: ");
				// Shows the folder of the target file, not the package root that was actually
				// deleted.
				sb.Append(Path.GetDirectoryName(_targetFile));
				sb.Append(", файлов удалено: ");
				sb.Append(_filesDeleteCount);
			}
			sb.Append(")");
			return sb.ToString();
		}
	}
}
