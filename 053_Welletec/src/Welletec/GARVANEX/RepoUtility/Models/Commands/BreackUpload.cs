/*
 * Marker command that records an interrupted upload. It does no work, always passes validation and
 * execution, and carries a description naming the package when one is given.
 */
using Welletec.GARVANEX.RepoUtility.Interfaces;
using System.Text;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
    /// <summary>
    /// Команда прерывания загрузки файлов в репозиторий
    /// </summary>
    public class BreackUpload : BaseCommand
    {
        /// <summary>
        /// Описание команды
        /// </summary>
        public override string CommandDescription { get; set; } = "Загрузка файлов в репозиторий прервана";

        /// <summary>
        /// Конструктор команды
        /// </summary>
        /// <param name="repository">Репозиторий для работы</param>
        /// <param name="user">Пользователь запускающий команду</param>
        /// <param name="packageName">Имя пакета для которого была прервана загрузка</param>
        public BreackUpload(RepositoryModel repository, UserModel user, string packageName)
            : base(repository, user)
        {
            Repository = repository;
            User = user;
            RepositoryID = Repository.Id;
            CreateTime = DateTime.Now;
            LaunchTime = DateTime.Now;
            // The description names the package only when a package name was passed; otherwise the
            // class default stays.
            if (!string.IsNullOrEmpty(packageName))
            {
                CommandDescription = $"Загрузки пакета {packageName} в репозиторий прервана";
            }
        }

        /// <summary>
        /// Выполнение команды
        /// </summary>
        /// <returns></returns>
        public override CommandResult Execute()
        {
            // Nothing is executed; the command exists for its description and state.
            return new CommandResult { IsExecute = true };
        }

        /// <summary>
        /// Валидация команды
        /// </summary>
        public override CommandResult Validate()
        {
            return new CommandResult { IsExecute = true };
        }

        /// <summary>
        /// Shows only the repository ID.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("BreackUpload ");
            sb.Append("(RepositoryID: ");
            sb.Append(RepositoryID);
            sb.Append(")");

            return sb.ToString();
        }
    }
}
