/*
 * Closing command of an upload. Execute rewrites the description with the repository name, then
 * broadcasts an "add" notification to all consoles through a SendMessageAllConsole subcommand. It
 * logs the result and then calls the optional ExecuteCallback. Validate always succeeds.
 */
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Microsoft.Extensions.Logging;
using System.Text;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
    /// <summary>
    /// Команда завершения загрузки в репозиторий
    /// </summary>
    public class FinishUlpoad : BaseCommand
    {
        /// <summary>
        /// Описание команды
        /// </summary>
        public override string CommandDescription { get; set; } = "Завершение добавления файлов в репозиторий";

        public string PackageName { get; set; } = string.Empty;

        /// <summary>
        /// Действия по завершению загрузки файлов
        /// </summary>
        public EventHandler? ExecuteCallback;

        /// <summary>
        /// Конструктор команды
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="user"></param>
        public FinishUlpoad(RepositoryModel repository, UserModel user) : base(repository, user)
        {
            Repository = repository;
            RepositoryID = Repository.Id;
            User = user;
            CreateTime = DateTime.Now;
            LaunchTime = DateTime.Now;
        }

        /// <summary>
        /// Выполнение команды
        /// </summary>
        /// <returns></returns>
        public override CommandResult Execute()
        {
            CommandResult result = new() { IsExecute = true };

            // The description is rebuilt on every run, so it always names the current repository.
            CommandDescription = "Добавление файлов в репозиторий " + Repository.Name + " завершено.";

            var tmpCommand = new SendMessageAllConsole(Repository, User, null)
            {
                NotifyType = Communication.WIN_REPO_SERVICE_NOTIFY.add,
                NotifyDescription = "В репозиторий добавлены файлы."
            };
            // The notification runs through CommandDriver, which must be assigned before Execute.
            CommandDriver.SubCommandExecution(tmpCommand);

            Logger?.LogInformation(CommandDescription);

            // The callback runs after the notification, with this command as sender.
            if (ExecuteCallback != null)
            {
                ExecuteCallback.Invoke(this, EventArgs.Empty);
                Logger?.LogInformation("Дополнительные действия выполнены");
            }

            return result;
        }

        /// <summary>
        /// Валидация
        /// </summary>
        /// <returns></returns>
        public override CommandResult Validate()
        {
            // No repository check is made; finishing an upload always validates.
            return new CommandResult { IsExecute = true };
        }

        /// <summary>
        /// Shows only the command name.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("FinishUlpoad");

            return sb.ToString();
        }
    }
}
