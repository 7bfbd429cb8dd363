using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.BackgroundTask;

namespace Welletec.Polynom.Web.Api.Infrastructure.Worker;

/// <summary>
/// Runs one job on the thread pool and lets callers wait for it or cancel it.
/// </summary>
public class Worker : IWorker
{
    private readonly CancellationTokenSource _cancellation = new();
    private Task<JobState> _task;

    public Worker(IJob job)
    {
        Job = job;
    }

    protected IJob Job { get; }

    public bool IsBusy => _task is { IsCompleted: false };

    public JobState Start() => StartAsync().GetAwaiter().GetResult();

    public Task<JobState> StartAsync()
    {
        lock (_cancellation)
        {
            _task ??= Job.RunAsync(_cancellation.Token);
        }
        return _task;
    }

    public void Cancel() => _cancellation.Cancel();

    public void Wait(CancellationToken cancellationToken = default) =>
        _task?.Wait(cancellationToken);

    public void Dispose()
    {
        _cancellation.Dispose();
        Job.Dispose();
    }
}

/// <summary>
/// A worker listed among a session's background tasks.
/// </summary>
public class BackgroundTask : Worker, IBackgroundTask
{
    public BackgroundTask(IJob job) : base(job)
    {
    }

    public Guid Id { get; } = Guid.NewGuid();

    public string GetName() => Job.BackgroundTaskName;

    public BackgroundTaskStatus GetStatus() => Job.BackgroundTaskStatus;
}

/// <summary>
/// Starts jobs on workers.
/// </summary>
public class WorkerService : IWorkerService
{
    public IWorker StartJob(IJob job)
    {
        var worker = new Worker(job);
        _ = worker.StartAsync();
        return worker;
    }
}
