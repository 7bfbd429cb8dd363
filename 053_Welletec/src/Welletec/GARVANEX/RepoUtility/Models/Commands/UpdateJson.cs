using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.Models.Factory;
using Welletec.GARVANEX.RepoUtility.Models.Helpers;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
	/// <summary>
	/// Команда пересоздания json-описателя для файла
	/// </summary>
	public class UpdateJson : BaseCommand
	{
		/// <summary>
		/// Both fields are set by Validate only when the file exists, and Execute relies on them.
		/// </summary>
		private FileInfo _file;
		private FileData _fileData;

		#region Commands.
		/// <summary>
		/// Описание команды
		/// </summary>
		#region CommandDescription - Описание команды
		public override string CommandDescription { get; set; } = "Пересоздать json-описатель для файла";
		#endregion CommandDescription
		#endregion Commands.

		#region _targetFile - path к файлу, для которого пересоздается json-описатель.
		private string _targetFile = string.Empty;
		#endregion _targetFile

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="repository">Репозиторий в котором производим операцию</param>
		/// <param name="user">Пользователь от имени которого выполняется операция</param>
		/// <param name="targetFile">Полный путь к файлу для получения обновлённого состояния.</param>
		public UpdateJson(RepositoryModel repository, UserModel user, string targetFile) : base(repository, user) 
		{
			_targetFile = targetFile;
		}

		#region Implemented BaseCommand.
		/// <summary>
		/// Выполнение основного действия команды.
		/// Команда выполняется только когда предыдущие завершились успехом и тоже только
		/// если ValidateCommand() выполнилась успехом.
		/// В случае неудачи - завершаем (отменяем) операцию.
		/// </summary>
		/// <returns></returns>
		public override CommandResult Execute()
		{
			if (CheckCancellationToken(out CommandResult ct_res)) return ct_res;
			CommandResult result = new() { IsExecute = true };
			// The creator is chosen by file extension. Files accepted only because they sit in the
			// other folder may get no creator, and then the command succeeds without writing
			// anything.
			var repResFactory = StorageItemCreatorFactory.GetStorageItemCreator(_file.Extension);

			if (repResFactory != null)
				if (repResFactory.Initial(_file, Repository.Path, _fileData))
				{//Создаем StorageItem, сохраняем его, обновляем репо.
					StorageItem itemObj = repResFactory.CreateItem(Repository);
					// A null item leaves the result as success without updating the repository.
					if (itemObj != null)
						if (!Repository.UpdateItem(itemObj)) //Обновляем репозиторий.
						{
							result.IsExecute = false;
							result.ErMess = ": '" + _file.Name + "' не удалось создать или обновить json-описатель.";
							result.ErrorCode = ResultErrorCode.FileError;
							CommandDescription += ": '" + _file.Name + "' не удалось создать или обновить json-описатель.";
						}
				}
				else
				{
					result.IsExecute = false;
					// Double quotes in the creator's message become single quotes.
					result.ErMess = repResFactory.ErrorMessage.Replace('"', '\'');
					result.ErrorCode = ResultErrorCode.FileError;
					CommandDescription += ": '" + _file.Name + "' не удалось.";
				}
			// The follow-up command runs whenever a creator exists, even if creating or saving the
			// descriptor failed. It runs as a subcommand under the current user.
			var command = repResFactory?.GetNextCommand();
			if (command != null)
			{
				command.User = User;
				command.IsSubCommand = true;
				CommandDriver.SubCommandExecution(command);
			}
			return result;
		}

		// <summary>
		/// Начало выполнения команды, проверка входных параметров.
		/// Выполняется только в начале и только один раз.
		/// Если с настройками все хорошо, то задаем флаг IsExecute=true.
		/// </summary>
		/// <returns></returns>
		public override CommandResult Validate()
		{
			if (CheckCancellationToken(out CommandResult ct_res)) return ct_res;
			// Starts as not needed with IsBreak true. Only a supported extension, or a file in the
			// other folder, clears it.
			CommandResult result = new() { IsExecute = false, ErMess = "Для файла '" + _targetFile + "' JSON-описатель не требуется.", IsBreak = true };
			//Проверка прав пользователя на запись в репо.
			if (!Repository.IsCanWrite)
			{
				result.IsExecute = false;
				result.IsBreak = false;
				result.ErMess = "Репозиторий не доступен для записи.";
				CommandDescription += " " + result.ErMess;
				return result;
			}

			//Проверка, что тип файла поддерживается.
			string extension = System.IO.Path.GetExtension(_targetFile);
			foreach (string ext in StorageItemCreatorFactory.GetExtensionsList)
			{
				// The other-folder check does not depend on ext, so such a file is accepted on the
				// first pass through the list.
				if (ext == extension.ToLower() || RUCommonFunc.GetImutableDir(Repository.Path, _targetFile).ToLower() == "other")
				{
					result.IsExecute = true;
					result.IsBreak = false;
					result.ErMess = string.Empty;
					break;
				}
			}
			//проверка файла
			if (!System.IO.File.Exists(_targetFile))
			{
				result.IsExecute = false;
				result.IsBreak = false;
				result.ErMess = "Не найден файл '" + _targetFile + "' для обработки.";
				CommandDescription += " " + result.ErMess;
				return result;
			}
			_file = new FileInfo(_targetFile);
			_fileData = FileData.Empty();
			// Reached with a failure only for an unsupported type, since the other failures have
			// already returned.
			if(!result.IsExecute)
				CommandDescription += " " + result.ErMess;
			return result;
		}
		#endregion Implemented BaseCommand.

		/// <summary>
		/// Отображение объекта командной строкой (для лога).
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("UpdateJson (Цель: ");
			sb.Append(_targetFile);
			sb.Append(")");
			return sb.ToString();
		}
	}
}
