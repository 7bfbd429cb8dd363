/*
 * Holds repository-related events and raises them with a DataEventArgs that pairs an
 * INTERNAL_EVENT kind with the Repository involved, so subscribers receive both the sender service
 * and the affected repository. It also exposes two one-slot semaphores and a Ready flag for
 * callers to coordinate access, but nothing here acquires them. The constructor stores the
 * settings service and logger factory for derived classes.
 */
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.RepoSettings;
using System;
using System.Threading;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Console.Data;

public class RepoService
{
    /// <summary>
    /// With an initial count of 1, each semaphore admits one holder at a time; callers must Wait
    /// and Release it themselves.
    /// </summary>
    public readonly SemaphoreSlim enbSemaphore = new SemaphoreSlim(1);
    public readonly SemaphoreSlim readSemaphore = new SemaphoreSlim(1);
    protected ILogger logger;
    protected ILoggerFactory loggerFactory;
    public bool Ready { get; set;  } = false;

    protected readonly RepositorySettingsService repoSettingsService;

    /// <summary>
    /// The events are virtual, so a subclass may override their add and remove accessors.
    /// </summary>
    public virtual event EventHandler RepoEnabledChangedNotify;
    public virtual event EventHandler RepoEnabledDefinedNotify;
    public virtual event EventHandler RepoRemovedNotify;

    public virtual event EventHandler RepoUpdateNotify;
    public virtual event EventHandler RepoAddNotify;

    public virtual event EventHandler ReadNotify;

    public virtual event EventHandler OverwriteSettingsRequiredNotify;

    public RepoService(RepositorySettingsService repoSettingsService, ILoggerFactory loggerFactory)
    {
        this.loggerFactory = loggerFactory;
        this.repoSettingsService = repoSettingsService;
    }

    /// <summary>
    /// The ?. invoke skips raising when no handler is attached, and every Raise method below works
    /// the same way.
    /// </summary>
    public void RaiseRepoEnabledChangedNotify(RepoService srv, Repository repo) {
        RepoEnabledChangedNotify?.Invoke(srv, new DataEventArgs(INTERNAL_EVENT.REPO_ENABLED_CHANGED, repo));
    }

    public void RaiseRepoEnabledDefinedNotify(RepoService srv, Repository repo)
    {
        RepoEnabledDefinedNotify?.Invoke(srv, new DataEventArgs(INTERNAL_EVENT.REPO_ENABLED_DEFINED, repo));
    }

    public void RaiseRepoReadNotify(RepoService srv, Repository repo) {
        ReadNotify?.Invoke(srv, new DataEventArgs(INTERNAL_EVENT.REPO_READ, repo));
    }

    public void RaiseUpdateNotify(RepoService srv, Repository repo, string source) {
        // Writes a trace line to standard output, printing "NoRepo" for a null repo, which is
        // still passed on in the event args.
        System.Console.WriteLine($">>>>> {repo?.Name ?? "NoRepo"}.RaiseUpdateNotify << " + source);
        RepoUpdateNotify?.Invoke(srv, new DataEventArgs(INTERNAL_EVENT.REPO_UPDATED, repo));
    }

    public void RaiseAddNotify(RepoService srv, Repository repo)  {
        RepoAddNotify?.Invoke(srv, new DataEventArgs(INTERNAL_EVENT.REPO_ADD, repo));
    }

    public void RaiseRemoveNotify(RepoService srv, Repository repo) {
        RepoRemovedNotify?.Invoke(srv, new DataEventArgs(INTERNAL_EVENT.REPO_UPDATED, repo));
    }

    /// <summary>
    /// Forwards the sender and args unchanged instead of wrapping them in DataEventArgs.
    /// </summary>
    public void RaiseOverwriteSettingsRequiredNotify(Object sender, EventArgs eargs)
    {
        OverwriteSettingsRequiredNotify?.Invoke(sender, eargs);
    }
}
