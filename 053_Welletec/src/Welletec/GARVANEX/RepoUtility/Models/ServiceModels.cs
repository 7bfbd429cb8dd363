using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoUtility.Interfaces;

namespace Welletec.GARVANEX.RepoUtility.Models
{
    /// <summary>A console that asked this utility (apiExists): the files it has not yet been told of.</summary>
    public class ConsoleNotify
    {
        public DateTime LastResponse { get; set; }
        public List<StorageItem> NotifyList { get; set; } = new();
    }

    /// <summary>Wakes the waiters of ServiceEventSystem.</summary>
    public delegate void ActavateEventDelegate(string eventName, SESEventArgs args);

    /// <summary>The JSON answer of the /api routes.</summary>
    public class Result
    {
        public bool IsError { get; set; }
        public string ErrorMsg { get; set; } = string.Empty;
        public string CommandId { get; set; } = string.Empty;
        public string CommandName { get; set; } = string.Empty;
        public string CommandDescription { get; set; } = string.Empty;
        public bool IsCompleted { get; set; }
        public CommandState CommandState { get; set; }
        public bool IsSubCommand { get; set; }
        public ResultErrorCode ErrorCode { get; set; }
        public string Date { get; set; } = string.Empty;
        public string ExtensionData { get; set; } = string.Empty;
    }
}
