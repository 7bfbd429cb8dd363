/*
 * Defines the abstract base for a repository backed by a RepositorySettings object. Most
 * properties read through to the settings and return a neutral default (0, empty, false, null or
 * REPO_TYPE.NOTHING) when settings is null. The constructor and UpdateSettings attach handlers to
 * three settings events, so enabled-changed, enabled-defined and removed notifications are
 * re-raised through the repository's own events. The constructor also starts a checkup timer that
 * calls the derived OnCheckupTimer. Derived classes implement connecting, updating and enabled
 * checks and report progress through the protected Raise methods; the read start and finish
 * raisers also maintain the ReadProcess flag.
 */
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.RepoSettings
{
    public abstract class Repository
    {
        /// <summary>
        /// Replacing this field directly skips moving the event handlers; UpdateSettings does both
        /// together.
        /// </summary>
        public RepositorySettings settings;

        protected IHttpClientFactory httpClientFactory;

        /// <summary>
        /// Accessed only through ReadProcess with volatile reads and writes, so a value written on
        /// one thread is seen by others without taking a lock.
        /// </summary>
        private bool _readProcess;

        public bool ReadProcess
        {
            get => Volatile.Read(ref _readProcess);
            set => Volatile.Write(ref _readProcess, value);
        }

        public string RepoTypeName => settings.RepoTypeName;

        public abstract PackageFileType PackageFileType { get; }
        public virtual event EventHandler RepoUpdateNotify;
        public virtual event EventHandler RepoEnabledChangedNotify;
        public virtual event EventHandler RepoEnabledDefinedNotify;
        public virtual event EventHandler ReadFinishNotify;
        public virtual event EventHandler ReadStartNotify;
        public virtual event EventHandler CheckupTimerNotify;
        public virtual event EventHandler RepoRemovedNotify;
        public virtual event EventHandler OverwriteSettingsRequiredNotify;

        /// <summary>
        /// One timer per repository, started from the constructor with the settings' checkup
        /// interval.
        /// </summary>
        protected SimpleTimer CheckupTimer = new SimpleTimer("CheckupTimer");
        protected int CheckupEnabledMinInterval => settings.CheckupEnabledMinInterval;
        protected int GetDataMinInterval => settings.GetDataMinInterval;

        public virtual void StartCheckupTimer(int minuteInterval)
        {
            // A zero or negative interval leaves the timer unstarted.
            if (minuteInterval > 0)
            {
                // Minutes are converted to milliseconds, so an interval of 5 gives 300000 ms.
                CheckupTimer.SetTimer(60000 /* 1 минута в мс */ * minuteInterval, () => OnCheckupTimer(), true);
            }
        }

        public abstract void OnCheckupTimer();

        protected void RaiseRepoEnabledChangedNotify(object sender, EventArgs eArgs)
        {
            RepoEnabledChangedNotify?.Invoke(sender, eArgs);
        }

        protected void RaiseRepoEnabledDefinedNotify(object sender, EventArgs eArgs)
        {
            RepoEnabledDefinedNotify?.Invoke(sender, eArgs);
        }

        protected void RaiseUpdateNotify(object sender, EventArgs eArgs)
        {
            RepoUpdateNotify?.Invoke(sender, eArgs);
        }

        protected void RaiseRemoveNotify(object sender, EventArgs eArgs)
        {
            RepoRemovedNotify?.Invoke(sender, eArgs);
        }

        protected void RaiseReadStartNotify(object sender, EventArgs eArgs)
        {
            // The flag is set before the handlers run, so they already see the read as in
            // progress.
            ReadProcess = true;
            ReadStartNotify?.Invoke(sender, eArgs);
        }

        protected void RaiseReadFinishNotify(object sender, EventArgs eArgs)
        {
            // The flag is cleared before the handlers run, so they already see the read as
            // finished.
            ReadProcess = false;
            ReadFinishNotify?.Invoke(sender, eArgs);
        }

        protected void RaiseCheckupTimerNotify(object sender, EventArgs eArgs)
        {
            CheckupTimerNotify?.Invoke(sender, eArgs);
        }

        protected void RaiseOverwriteSettingsRequiredNotify(object sender, EventArgs eArgs)
        {
            OverwriteSettingsRequiredNotify?.Invoke(sender, eArgs);
        }

        public virtual int Id
        {
            get
            {
                // 0 stands for no settings. IsEquals and GetHashCode both rest on this value, so
                // two repositories without settings compare equal.
                if (settings != null)
                    return settings.Id;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Данные актуальны.
        /// </summary>
        public bool DataIsProvided { get; set; }
        public bool AutoTaskChecked { get; set; }

        public object locker = new object();

        /// <summary>
        /// Both semaphores start with a count of one, so each admits a single holder at a time.
        /// </summary>
        public readonly SemaphoreSlim enbSemaphore = new(1);

        public readonly SemaphoreSlim readSemaphore = new(1);

        /// <summary>
        /// Equality by Id alone; a null argument yields false.
        /// </summary>
        public bool IsEquals(Repository repo)
        {
            if (repo != null && repo.Id == Id)
                return true;
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes the same Id that IsEquals compares, so the two stay consistent.
            return Id.GetHashCode();
        }

        public virtual string Name
        {
            get
            {
                if (settings != null)
                    return settings.Name;
                else
                    return "";
            }
        }

        public bool Use
        {
            get
            {
                if (settings != null)
                    return settings.Use;
                else
                    return false;
            }
            set
            {
                if (settings != null)
                    settings.Use = value;
            }
        }

        public virtual bool Saved
        {
            get
            {
                if (settings != null)
                    return settings.Saved;
                else
                    return false;
            }
        }

        /// <summary>
        /// Three-state value: null means not yet known or no settings, and UpdateSettings resets it
        /// to null.
        /// </summary>
        public bool? Enabled
        {
            get
            {
                if (settings != null)
                    return settings.Enabled;
                else
                    return null;
            }
            set
            {
                settings.Enabled = value;
            }
        }

        public bool Removed
        {
            get
            {
                if (settings != null)
                    return settings.Removed;
                else
                    return false;
            }
        }

        public bool Unixdata
        {
            get
            {
                if (settings != null)
                    return settings.Unixdata;
                else
                    return false;
            }
        }

        public REPO_TYPE Repotype
        {
            get
            {
                if (settings != null)
                    return settings.Repotype;
                else
                    return REPO_TYPE.NOTHING;
            }
        }

        /// <summary>
        /// Stays DateTime.MinValue until a derived class records a fetch time.
        /// </summary>
        public DateTime LastGetDataTime { get; set; } = DateTime.MinValue;

        public Repository(RepositorySettings _settings)
        {
            // The handlers attached below are the same ones UpdateSettings detaches, so the
            // settings object and the subscriptions must always be changed together.
            settings = _settings;

            // Передать ивент сеттингов наружу
            settings.RepoEnabledChangedNotify += RaiseRepoEnabledChangedNotify;
            settings.RepoEnabledDefinedNotify += RaiseRepoEnabledDefinedNotify;
            settings.RepoRemovedNotify += RaiseRemoveNotify;

            // StartCheckupTimer is virtual, so an override in a derived class runs here before
            // that class's own constructor body has executed.
            StartCheckupTimer(CheckupEnabledMinInterval);
        }

        public abstract Task Connect(string source, bool force = false, CancellationToken ct = default);


        public abstract Task Update(bool force = false, int subRepoId = 0, CancellationToken ct = default);

        public abstract Task<bool?> GetEnabled(string requestSource, bool force = false, CancellationToken ct = default);

        public virtual async Task UpdateSettings(RepositorySettings _settings, string source, bool force = true)
        {
            // Detaching from the old settings first stops its events from reaching this
            // repository, and leaves a single handler if the same object is passed in again.
            if (settings != null)
            {
                settings.RepoEnabledChangedNotify -= RaiseRepoEnabledChangedNotify;
                settings.RepoEnabledDefinedNotify -= RaiseRepoEnabledDefinedNotify;
                settings.RepoRemovedNotify -= RaiseRemoveNotify;
            }
            settings = _settings;
            settings.RepoEnabledChangedNotify += RaiseRepoEnabledChangedNotify;
            settings.RepoEnabledDefinedNotify += RaiseRepoEnabledDefinedNotify;
            settings.RepoRemovedNotify += RaiseRemoveNotify;
            // Data and the enabled state are reset so they count as unknown for the new settings;
            // Enabled = null writes to the new settings object.
            DataIsProvided = false;
            Enabled = null;
        }
    }
}
