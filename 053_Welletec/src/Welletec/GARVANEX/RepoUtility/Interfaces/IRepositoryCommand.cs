using WebApplicationRazor.Models;
using Welletec.GARVANEX.RepoUtility.Models;

namespace Welletec.GARVANEX.RepoUtility.Interfaces
{
    /// <summary>
    /// A command on a repository that RepoUtilityDriver queues and runs: Validate once, then Execute.
    /// </summary>
    public interface IRepositoryCommand
    {
        string CommandId { get; set; }
        RepoUtilityDriver? CommandDriver { get; set; }
        Microsoft.Extensions.Logging.ILogger? Logger { get; set; }
        RepositoryModel Repository { get; set; }
        int RepositoryID { get; set; }
        UserModel User { get; set; }
        CommandState CommandState { get; set; }
        CommandState ChildCommandState { get; set; }
        CommandResult CommandResult { get; set; }
        string LastSubCommandID { get; }
        string CommandDescription { get; set; }
        string ResultMessage { get; set; }
        string ExtensionData { get; set; }
        DateTime LaunchTime { get; set; }
        DateTime CreateTime { get; set; }
        string PackageId { get; set; }
        IRepositoryCommand? RollbackCommand { get; set; }
        bool IsBreack { get; set; }
        bool IsSubCommand { get; set; }
        CancellationTokenSource? CancellationTokenSource { get; set; }
        CommandResult Execute();
        CommandResult Validate();
    }

    /// <summary>Raised by RepoUtilityDriver when a command is added or has finished.</summary>
    public delegate void CommandComplitedDelegate(IRepositoryCommand command);

    /// <summary>Where a command is: made, queued, running, done or failed.</summary>
    public enum CommandState
    {
        Non,
        Create,
        InQueue,
        Waiting,
        InProcess,
        Process,
        Complite,
        Error
    }

    /// <summary>Why a command failed (0 = no error).</summary>
    public enum ResultErrorCode
    {
        None = 0,
        ValidateError,
        ExecuteError,
        NotFound,
        FileError,
        UploadError,
        CommandBreak
    }

    /// <summary>Result of Validate or Execute of a command (a value: default is "not run, no error").</summary>
    public struct CommandResult
    {
        private string? _erMess;
        public bool IsExecute { get; set; }
        public string ErMess { get => _erMess ?? string.Empty; set => _erMess = value; }
        public ResultErrorCode ErrorCode { get; set; }
        public bool IsBreak { get; set; }
    }
}
