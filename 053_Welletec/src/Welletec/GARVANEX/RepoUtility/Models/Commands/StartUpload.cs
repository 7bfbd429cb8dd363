using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using System.Linq;
using System.Text;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
	/// <summary>
	/// Подготовка к приему данных от хранилища
	/// </summary>
	public class StartUpload : BaseCommand
	{
		#region Commands.
		/// <summary>
		/// Описание команды
		/// </summary>
		#region CommandDescription - Описание команды
		public override string CommandDescription { get; set; } = "Начало загрузки файлов в репозиторий";
		#endregion CommandDescription
		#endregion Commands.

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="repository">Репозиторий в котором производим операцию</param>
		/// <param name="user">Пользователь от имени которого выполняется операция</param>
		/// <param name="packageName">Имя загружаемого пакета</param>
		public StartUpload(RepositoryModel repository, UserModel user, string packageName) : base(repository, user) 
		{
			// A null or empty package name keeps the generic description.
			if (!string.IsNullOrEmpty(packageName))
				CommandDescription = "Начало загрузки пакета " + packageName + " в репозиторий";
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
			// Always succeeds and does not check the cancellation token.
			return new CommandResult { IsExecute = true };
		}

		// <summary>
		/// Начало выполнения команды, проверка входных параметров.
		/// Выполняется только в начале и только один раз.
		/// Если с настройками все хорошо, то задаем флаг IsExecute=true.
		/// </summary>
		/// <returns></returns>
		public override CommandResult Validate()
		{
			// Passes even without write access to the repository.
			return new CommandResult { IsExecute = true };
		}
		#endregion Implemented BaseCommand.

		/// <summary>
		/// Отображение объекта командной строкой (для лога).
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("StartUpload (RepositoryID: ");
			// The package name appears only in CommandDescription, not here.
			sb.Append(RepositoryID);
			sb.Append(")");
			return sb.ToString();
		}
	}
}
