using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.BackgroundTask;

namespace Welletec.Polynom.Web.Api.Infrastructure.Worker;

/// <summary>
/// A unit of background work: <see cref="JobAction"/> runs once per <see cref="Run"/>, and the
/// steps (begin, progress, complete, cancel, exception) are reported through ProgressChanged.
/// </summary>
public abstract class Job : IJob
{
    public bool IsBusy { get; protected set; }

    public event EventHandler<ProgressInfo> ProgressChanged;

    public string BackgroundTaskName { get; protected set; } = string.Empty;

    public BackgroundTaskStatus BackgroundTaskStatus { get; protected set; } = BackgroundTaskStatus.InProgress;

    /// <summary>The work itself.</summary>
    protected abstract void JobAction(CancellationToken token);

    public JobState Run(CancellationToken token)
    {
        IsBusy = true;
        try
        {
            Report(new ProgressInfo { Step = ProgressStep.Begin });
            JobAction(token);
            token.ThrowIfCancellationRequested();
            Report(new ProgressInfo { Step = ProgressStep.Complete, Progress = 100 });
            return JobState.Success;
        }
        catch (OperationCanceledException)
        {
            BackgroundTaskStatus = BackgroundTaskStatus.Canceled;
            Report(new ProgressInfo { Step = ProgressStep.Cancel });
            return JobState.Aborted;
        }
        catch (Exception ex)
        {
            BackgroundTaskStatus = BackgroundTaskStatus.Fail;
            Report(new ProgressInfo { Step = ProgressStep.Exception, Message = ex.Message });
            return JobState.Failure;
        }
        finally
        {
            IsBusy = false;
        }
    }

    public Task<JobState> RunAsync(CancellationToken token) => Task.Run(() => Run(token), CancellationToken.None);

    public void Report(ProgressInfo value) => ProgressChanged?.Invoke(this, value);

    /// <summary>Reports progress in percent.</summary>
    protected void OnReportInProcess(int percent) =>
        Report(new ProgressInfo { Step = ProgressStep.InProcess, Progress = percent });

    /// <summary>When cancellation is asked, runs <paramref name="onCancel"/> and throws.</summary>
    protected static void CheckCancel(CancellationToken token, Action onCancel = null)
    {
        if (!token.IsCancellationRequested)
            return;
        onCancel?.Invoke();
        token.ThrowIfCancellationRequested();
    }

    public abstract void Dispose();
}
