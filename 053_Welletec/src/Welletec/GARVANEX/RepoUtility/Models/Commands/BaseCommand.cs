/*
 * Abstract base for repository commands. It holds the repository, user, times, state, description
 * and result data that all commands share, and gives default Validate and Execute bodies.
 * Cancellation is cooperative: derived commands call CheckCancellationToken at the start of
 * Validate and Execute. That call reads a token taken lazily from CancellationTokenSource.
 * ChildCommandState reports the state of the last subcommand, or the command's own state if there
 * is none.
 */
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Microsoft.Extensions.Logging;
using System.Text;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
    /// <summary>
    /// Базовый класс реализации команд для работы с репозиторием
    /// </summary>
    public abstract class BaseCommand : IRepositoryCommand
    {
        /// <summary>
        /// Директория значения которой нужно пропустить при создании ссылки для клиента
        /// </summary>
        private string SUBDIRECTOR { get; set; } = string.Empty;

        /// <summary>
        /// Уникальный идентификатор команды; опционален
        /// </summary>
        public virtual string CommandId { get; set; } = string.Empty;

        /// <summary>
        /// Ссылка на драйвер обработчика команд
        /// </summary>
        public virtual RepoUtilityDriver? CommandDriver { get; set; }

        /// <summary>
        /// Ссылка на логгер
        /// </summary>
        public virtual ILogger? Logger { get; set; }

        /// <summary>
        /// Репозиторий для работы
        /// </summary>
        public virtual RepositoryModel Repository { get; set; }

        /// <summary>
        /// Идентификатор репозитория для работы (из БД)
        /// </summary>
        public virtual int RepositoryID { get; set; }

        /// <summary>
        /// Пользователь запустивший команду
        /// </summary>
        public virtual UserModel User { get; set; }

        /// <summary>
        /// Состояние обработки команды
        /// </summary>
        public virtual CommandState CommandState { get; set; }

        /// <summary>
        /// Состояние дочерних комманд
        /// </summary>
        public virtual CommandState ChildCommandState
        {
            get
            {
                // With no subcommand recorded, the command's own state is reported.
                if (_lastCommand == null)
                {
                    return CommandState;
                }

                // InQueue and InProcess both collapse to InProcess, so callers see a single "still
                // running" value; any other state of the last subcommand is passed through as is.
                if (_lastCommand.CommandState == CommandState.InQueue || _lastCommand.CommandState == CommandState.InProcess)
                {
                    return CommandState.InProcess;
                }
                return _lastCommand.CommandState;

            }
            // The setter ignores assigned values; the state is always computed from _lastCommand.
            set { }
        }

        /// <summary>
        /// Результат выполнения команды
        /// </summary>
        public virtual CommandResult CommandResult { get; set; }

        /// <summary>
        /// Идентификатор последней под команды
        /// </summary>
        public virtual string LastSubCommandID { get { return _lastSubCommandID; } }

        /// <summary>
        /// Описание команды
        /// </summary>
        public virtual string CommandDescription { get; set; } = "-";

        /// <summary>
        /// Message возникший в результате выполнения команды
        /// </summary>
        public virtual string ResultMessage { get; set; } = string.Empty;

        public string ExtensionData { get; set; } = string.Empty;

        /// <summary>
        /// Время запуска на выполнение
        /// </summary>
        public virtual DateTime LaunchTime { get; set; }

        /// <summary>
        /// Время добавления в очередь на выполнение
        /// </summary>
        public virtual DateTime CreateTime { get; set; }

        /// <summary>
        /// Идентификатор пакета
        /// </summary>
        public virtual string PackageId { get; set; } = string.Empty;

        /// <summary>
        /// Команда необходимая для отката уже выполненной команды
        /// </summary>
        public virtual IRepositoryCommand? RollbackCommand { get; set; }

        /// <summary>
        /// Признак прерывания выполнения команды 
        /// </summary>
        public virtual bool IsBreack { get; set; } = false;

        /// <summary>
        /// Признак говорящий о том, что данная команда запущенна как подкоманда
        /// </summary>
        public virtual bool IsSubCommand { get; set; } = false;

        /// <summary>
        /// Объект для отмены выполнения команды.
        /// <br />
        /// Игнорируется в случае не подкоманд.
        /// </summary>
        public CancellationTokenSource? CancellationTokenSource { get; set; }

        /// <summary>
        /// Конструктор базового класса
        /// </summary>
        /// <param name="repository">Репозиторий для работы</param>
        /// <param name="user">Пользователь запустивший команду</param>
        public BaseCommand(RepositoryModel repository, UserModel user)
        {
            Repository = repository;
            User = user;
            // A null repository gives ID 0 instead of throwing here.
            RepositoryID = Repository?.Id ?? 0;
            // Both times are set at construction; derived constructors may set them again.
            CreateTime = DateTime.Now;
            LaunchTime = DateTime.Now;
            CommandState = CommandState.Create;
        }

        /// <summary>
        /// Ссылка на последнюю подкоманду того, кто вызвал данную команду
        /// </summary>
        protected IRepositoryCommand? _lastCommand = null;

        /// <summary>
        /// Ссылка на последний ID подкоманды.
        /// </summary>
        protected string _lastSubCommandID = string.Empty;


        #region Переменные для моментального прерывания.

        /// <summary>
        /// Токен для моментального прерывания
        /// </summary>
        protected CancellationToken? _cancellationToken;

        /// <summary>
        /// Токен для моментального прерывания
        /// </summary>
        protected CancellationToken? CancellationToken
        {
            get
            {
                // With no CancellationTokenSource the token is null, and CheckCancellationToken
                // then treats the command as never cancelled.
                if (CancellationTokenSource != null)
                {
                    // The token is read from the source once and cached. Replacing
                    // CancellationTokenSource afterwards does not change the token returned here.
                    return _cancellationToken ?? (_cancellationToken = CancellationTokenSource.Token);
                }

                return null;
            }
        }

        #endregion

        /// <summary>
        /// Выполнение команды
        /// </summary>
        public virtual CommandResult Execute()
        {
            // The default Execute does nothing and reports success.
            CommandResult result = new() { IsExecute = true };
            Logger?.LogDebug("*** Базовая реализация Execute! Ничего не делаем! ***");

            return result;
        }

        /// <summary>
        /// Валидация выполнения команды
        /// </summary>
        /// <returns></returns>
        public virtual CommandResult Validate()
        {
            CommandResult result = new() { IsExecute = true };
            Logger?.LogDebug("*** Базовая реализация Validate! Проверяем доступность репозитория. ***");
            // The default Validate only checks that the repository directory exists. On failure
            // the message is also appended to CommandDescription.
            if (!Directory.Exists(Repository.Path))
            {
                result.IsExecute = false;
                result.ErMess = "Репозиторий не существует или не доступен";
                CommandDescription += $" {result.ErMess}";
            }

            return result;
        }

        /// <summary>
        /// Получить результат строковый
        /// </summary>
        /// <returns>Строковое представление объекта</returns>
        public override string ToString()
        {
            // Shows only the repository ID.
            StringBuilder sb = new StringBuilder();
            sb.Append("BaseCommand ");
            sb.Append("(RepositoryID: ");
            sb.Append(RepositoryID);
            sb.Append(")");

            return sb.ToString();
        }
        /// <summary>
        /// Проверить токен на отмену.
        /// </summary>
        /// <param name="commandResult">Результат отмены. Отписывается если есть что отписывать.</param>
        /// <returns>Признак для выхода выполнения команды.</returns>
        protected bool CheckCancellationToken(out CommandResult commandResult)
        {
            // A null token gives null rather than true here, so it never counts as a cancellation.
            if (CancellationToken?.IsCancellationRequested == true)
            {
                // A cancellation result is marked as a break with the CommandBreak code, unlike
                // ordinary validation failures.
                commandResult = new()
                {
                    IsExecute = false,
                    ErMess = "Выполнение прервано.",
                    ErrorCode = ResultErrorCode.CommandBreak,
                    IsBreak = true
                };

                return true;
            }

            // Callers must read commandResult only when the method returned true.
            commandResult = default;
            return false;
        }
    }
}
