namespace Welletec.Common.Web.DataModels;

/// <summary>
/// Describes the state of a process.
/// </summary>
public enum ProcessState
{
    /// <summary>
    /// The process is ready for execution.
    /// </summary>
    Ready = 0,

    /// <summary>
    /// The process is being executed.
    /// </summary>
    InProgress = 1,

    /// <summary>
    /// The process is successfully finished.
    /// </summary>
    Succeed = 2,

    /// <summary>
    /// The process has been canceled.
    /// </summary>
    Canceled = 3,

    /// <summary>
    /// The process is faulted.
    /// </summary>
    Faulted = 4,
}
