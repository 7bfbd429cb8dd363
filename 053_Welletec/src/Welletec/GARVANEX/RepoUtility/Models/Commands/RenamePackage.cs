using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using System.Linq;
using System.Text;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
	/// <summary>
	/// Команда переименования пакета.
	/// </summary>
	public class RenamePackage : BaseCommand
	{
		/// <summary>
		/// Supplied by the caller.
		/// </summary>
		private string _newPackageName = string.Empty;
		private string _filePath = string.Empty;
		/// <summary>
		/// Filled by Validate. Execute relies on Validate having run first.
		/// </summary>
		private string _packagePath = string.Empty;
		/// <summary>
		/// Known only after Execute and used only by ToString.
		/// </summary>
		private string _oldPackageName = string.Empty;

		/// <summary>
		/// Описание команды
		/// </summary>
		#region CommandDescription - Описание команды
		public override string CommandDescription { get; set; } = "Переименовать пакет";
		#endregion CommandDescription

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="repository">репо, в котором производим операцию</param>
		/// <param name="user">пользователь от имени которого производим операцию</param>
		/// <param name="filePath">файл внутри переименовываемого пакета</param>
		/// <param name="newPackageName">новое имя пакета.</param>
		public RenamePackage(RepositoryModel repository, UserModel user, string filePath, string newPackageName) : base(repository, user)
		{
			_newPackageName = newPackageName;
			_filePath = filePath;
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
			CommandResult execRes = new() { IsExecute = true, ErMess = string.Empty };
			// Every .json under the package, nested folders included, is treated as an item
			// descriptor. Only the repository model is changed. No folder or file is renamed on
			// disk.
			var packages = Directory.GetFiles(_packagePath, "*.json", SearchOption.AllDirectories);
			for (int i = 0; i < packages.Length; i++)
			{
				var item = new StorageItem().FromJsonFile(packages[i]);
				// Descriptors that cannot be read as a StorageItem are skipped silently.
				if (item != null)
				{
					// Holds the name from the last readable descriptor, so mixed names inside one
					// package are reported as one.
					_oldPackageName = item.PackageName;
					item.PackageName = _newPackageName;
					Repository.UpdateItem(item);
				}
			}
			
			// Always reports success, even when no descriptor was updated.
			return execRes;
		}

		/// <summary>
		/// Начало выполнения команды, проверка входных параметров.
		/// Выполняется только в начале и только один раз.
		/// Если с настройками все хорошо, то задаем флаг IsExecute=true.
		/// </summary>
		/// <returns></returns>
		public override CommandResult Validate()
		{
			if (CheckCancellationToken(out CommandResult ct_res)) return ct_res;
			CommandResult execRes = new() { IsExecute = true, ErMess = string.Empty };
			//Проверка прав пользователя на запись в репо.
			if (Repository == null)
			{
				ResultMessage = "Репозиторий не найден!";
				execRes.IsExecute = false;
				execRes.ErMess = ResultMessage;
				CommandDescription = CommandDescription + " " + ResultMessage;
				return execRes;
			}

			if (!Repository.IsCanWrite)
			{
				execRes.IsExecute = false;
				execRes.IsBreak = false;
				execRes.ErMess = "Недостаточно прав для записи в репозиторий.";
				CommandDescription = CommandDescription + " " + execRes.ErMess;
				return execRes;
			}
			_packagePath = RUCommonFunc.GetPackageDirectory(Repository, _filePath);
			// An empty package path means the file is not inside a package.
			if (string.IsNullOrEmpty(_packagePath))
			{
				ResultMessage = "Файл не в пакете!";
				CommandDescription = CommandDescription + " " + ResultMessage;
				execRes.IsExecute = false;
				execRes.ErMess = ResultMessage;
				return execRes;
			}
			if (!Directory.Exists(_packagePath))
			{
				ResultMessage = "Директория отсутствует!";
				CommandDescription = CommandDescription + " " + ResultMessage;
				execRes.IsExecute = false;
				execRes.ErMess = ResultMessage;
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
			sb.Append("RenamePackage (");
			sb.Append(_oldPackageName);
			sb.Append(" -> ");
			sb.Append(_newPackageName);
			sb.Append(")");
			return sb.ToString();
		}
	}
}
