/*
 * Checks whether a package folder exists under the repository's Distributions directory. Execute
 * sets IsHasPackage, which callers read after the command has run. Validate requires the
 * repository path to be reachable and the repository to allow reading.
 */
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Microsoft.Extensions.Logging;
using System.IO;
using System.Text;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
    /// <summary>
    /// Команда проверки наличия пакета в репозитории
    /// </summary>
    public class CheckPackageInRepo : BaseCommand
    {
        private bool _checkEmpty; // Спрашивать ли по пустым
        public bool IsHasPackage { get; private set; }

        /// <summary>
        /// Директория значения которой нужно пропустить при создании ссылки для клиента
        /// </summary>
        private string SUBDIRECTOR { get; set; } = "Distributions";

        /// <summary>
        /// Описание команды
        /// </summary>
        public override string CommandDescription { get; set; } = "Проверка наличия пакета в репозитории";

        /// <summary>
        /// Путь к папке пакета в репозитории
        /// </summary>
        private string _package = string.Empty;

        /// <summary>
        /// Конструктор команды
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="user"></param>
        public CheckPackageInRepo(RepositoryModel repository, UserModel user, string packageName, bool checkEmpty = false) : base(repository, user)
        {
            CommandDescription = $"Проверить наличие пакета {packageName} в репозитории";
            // The folder path is built once here. For example, repository path D:\Repo and package
            // Tools give D:\Repo\Distributions\Tools.
            _package = Path.Combine(Repository.Path, SUBDIRECTOR, packageName);
            _checkEmpty = checkEmpty;
        }

        /// <summary>
        /// Выполнение команды
        /// </summary>
        /// <returns></returns>
        public override CommandResult Execute()
        {
            if (CheckCancellationToken(out var tokenResult))
            {
                return tokenResult;
            }

            CommandResult result = new() { IsExecute = true };
            Logger?.LogDebug("Проверяем наличие папки в репозитории");
            
            // IsHasPackage is only ever set to true, so false after Execute means the folder was
            // not found.
            if (Directory.Exists(_package))
            {
                IsHasPackage = true;
            }          

            return result;
        }

        /// <summary>
        /// Валидация выполнения команды
        /// </summary>
        /// <returns></returns>
        public override CommandResult Validate()
        {
            if (CheckCancellationToken(out var tokenResult))
            {
                return tokenResult;
            }

            CommandResult result = new() { IsExecute = true };
            // An unreachable repository marks the result as failed but does not return. The
            // read-rights check below still runs and may replace the message.
            if (!Directory.Exists(Repository.Path))
            {
                result.IsExecute = false;
                result.ErMess = "Репозиторий не доступен";
            }

            // Without read rights the command fails at once and the reason is added to the
            // description.
            if (!Repository.IsCanRead)
            {
                result.IsExecute = false;
                result.IsBreak = false;
                result.ErMess = $"Недостаточно прав для чтения из репозитория.";
                CommandDescription += " " + result.ErMess;
                return result;
            }

            return result;
        }
        /// <summary>
        /// Shows the full package folder path being checked.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("CheckPackageInRepo ");
            sb.Append("(");
            sb.Append(_package);
            sb.Append(")");

            return sb.ToString();
        }
    }
}
