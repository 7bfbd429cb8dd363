using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using System;
using System.IO;
using System.Linq;
using System.Text;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
	/// <summary>
	/// Команда установки признака автоматического обновления продукта или автоматической установки исправления
	/// </summary>
	public class SetAutoUpdate : BaseCommand
	{
		private string _path;
		private string _fileExtension;
		private bool _value;
		/// <summary>
		/// Set by Validate. Execute requires Validate to have succeeded.
		/// </summary>
		private StorageItem? _item;

		#region Commands.
		/// <summary>
		/// Описание команды
		/// </summary>
		#region CommandDescription - Описание команды
		public override string CommandDescription { get; set; } = "Устанавливаем значение ";
		#endregion CommandDescription
		#endregion Commands.

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="repository">Репозиторий в котором производим операцию</param>
		/// <param name="user">Пользователь от имени которого выполняется операция</param>
		/// <param name="path">Путь к файлу продукта или исправления</param>
		/// <param name="value">Устанавливаемое значение признака</param>
		public SetAutoUpdate(RepositoryModel repository, UserModel user, string path, bool value) : base(repository, user) 
        {
			_path = path;
			_value = value;
			// The extension decides the behaviour. Anything other than .msi or .msp leaves the
			// description as the bare prefix and changes only the date.
			_fileExtension = System.IO.Path.GetExtension(_path);
			switch(_fileExtension.ToLower()) //Настраиваем само-описание команды.
            {
				case ".msi":
					CommandDescription += "автоматического обновления продукта " + Path.GetFileName(_path) + " в значение " + (_value ? "ВКЛ" : "ВЫКЛ");
					break;
				case ".msp":
					CommandDescription += "автоматической установки исправления " + Path.GetFileName(_path) + " в значение " + (_value ? "ВКЛ" : "ВЫКЛ");
					break;
			}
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
			CommandResult execRes = new() { IsExecute = true };
			//Если это архив - выходим. Для архива нельзя менять статус
			if (_item.IsArchive)
				return execRes;
			switch (_fileExtension.ToLower())
			{
				// An .msi sets AutoUpdate and passes the same value to every child through its own
				// subcommand. Each child is validated against its own file and handled by its own
				// extension.
				case ".msi":
					_item.AutoUpdate = _value;
					//Если у установщика есть дети - они должны приобрести такое же свойство.
					foreach (var child in _item.Children)
					{
						var command = new SetAutoUpdate(Repository, User, child.ShareFilePath, _value) { IsSubCommand = true };
						// Only the identifier of the last child subcommand is kept.
						_lastSubCommandID = CommandDriver.SubCommandExecution(command);
					}
					break;
				case ".msp":
					_item.AutoInstall = _value;
					// Only switching on triggers a notification. Switching off waits for the
					// consoles' regular check.
					if (_value) //Если включили автоустановку - отправляем ушедомление консолям, чтобы не ждали 24 часа.
					{
						_item.AutoInstallDate = DateTime.Now;
						// NotifyType is not set, so the notification goes out with the default
						// type, read.
						var sendMessageCommand = new SendMessageAllConsole(Repository, User, _item) { IsSubCommand = true };
						_lastSubCommandID = CommandDriver.SubCommandExecution(sendMessageCommand);
					}
					break;
			}
			// The date is stamped for every extension and both values, including .msi and
			// switching off.
			_item.AutoInstallDate = DateTime.Now;
			Repository.UpdateItem(_item);
			return execRes;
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
			// Checks run in order: base checks, write access, file on disk, item known to the
			// repository.
			CommandResult execRes = base.Validate();
			if (!execRes.IsExecute)
				return execRes;
			//Проверка прав пользователя на запись в репо.
			if (!Repository.IsCanWrite)
			{
				execRes.IsExecute = false;
				execRes.IsBreak = false;
				execRes.ErMess = "Недостаточно прав для записи в репозиторий.";
				CommandDescription += " " + execRes.ErMess;
				return execRes;
			}
			//проверка файла
			if (!File.Exists(_path))
			{
				execRes.IsExecute = false;
				execRes.ErMess = "Не найден файл '" + _path + "' для обработки.";
				CommandDescription += " " + execRes.ErMess;
				return execRes;
			}
			// A file can exist on disk without an entry in the model, so validation fails and asks
			// for a reread.
			_item = Repository.GetItem(_path);
			if (_item == null)
			{
				execRes.IsExecute = false;
				execRes.ErMess = "Репозиторий не содержит данных о продукте " + _path + ". Попробуйте перечитать репозиторий.";
				CommandDescription += " " + execRes.ErMess;
				return execRes;
			}
			return execRes;
		}
		#endregion Implemented BaseCommand.

		/// <summary>
		/// Отображение объекта командной строкой (для лога).
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("SetAutoUpdate (RepositoryID: ");
			sb.Append(RepositoryID);
			sb.Append(", Description: ");
			sb.Append(CommandDescription);
			sb.Append(")");
			return sb.ToString();
		}
	}
}
