/*
 * Deletes closed event-log sessions, oldest first, and their transaction records as a background
 * job, reporting progress and honouring an abort request. JobAction picks the sessions that are
 * closed and not in the Opened state, counts one progress step per session plus one per
 * transaction record, then deletes every session's transaction records before the session itself.
 * Every deletion goes through DefferedTransactionAspect, which groups deletions into one session
 * transaction and commits it after every ten. ExecuteFinish commits whatever batch remains, while
 * ExecuteAborting and ExecuteError roll back only the uncommitted batch, so batches committed
 * earlier stay deleted.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Infrastructure.Worker;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees.EventLog;

public class EventLogClearJob : Job
{
    private int _fullProgress = 0;
    private int _currentProgress = 0;

    private Exception _exception;
    private bool _isAborted;

    ISession Session { get; }
    int Days { get; }

    private int _defferedTransactionCounter;
    private ITransaction _defferedTransaction;

    public EventLogClearJob(ISession session, int days)
    {
        Session = session;
        Days = days;
    }

    /// <summary>
    /// Integer percentage of done steps; e.g. 3 sessions holding 7 records give 10 steps, and after
    /// 5 deletions this returns 50. Returns 0 before the total is known.
    /// </summary>
    public int Percent
    {
        get
        {
            if (_fullProgress == 0)
                return 0;
            return (int)(((double)_currentProgress / _fullProgress) * 100);
        }
    }

    protected override void JobAction(System.Threading.CancellationToken token)
    {
        try
        {
            IEventLogRoot eventLogRoot = Session.Objects.EventLogRoot;

            var records = new List<ISessionRecordsGroup>();
            foreach (var sessionRecordsGroup in eventLogRoot.SessionRecordsGroups)
            {
                // A default ClosingDateTime means the session was never closed; both conditions
                // must hold before a session is deleted.
                bool closed = sessionRecordsGroup.ClosingDateTime != default;
                bool canDelete = sessionRecordsGroup.SessionResult != SessionRecordsGroupResult.Opened && closed;

                if (canDelete)
                {
                    records.Add(sessionRecordsGroup);
                }
            }
            records = records.OrderBy(group => group.OpeningDateTime).ToList();

            int sessionCount = records.Count;
            List<int> transactionCount = records.Select(group => group.TransactionRecordsGroups.Count).ToList();
            // No deletable sessions: finish at once, which also keeps Aggregate without a seed
            // from running on an empty list, where it throws.
            if (transactionCount.Count == 0)
            {
                ExecuteFinish();
                return;
            }
            int fullTransactionCount = transactionCount.Aggregate((fullCount, count) => fullCount + count);

            _fullProgress = sessionCount + fullTransactionCount;

            foreach (ISessionRecordsGroup sessionRecordsGroup in records)
            {
                // Records are deleted oldest first from a list copied before the loop, so Delete
                // calls don't run against the sequence being enumerated.
                foreach (var transactionRecordsGroup in sessionRecordsGroup.TransactionRecordsGroups.OrderBy(group => group.OpeningDateTime).ToList())
                {
                    // The abort flag is checked before every single deletion, so an abort stops
                    // within one step and discards the uncommitted batch.
                    if (_isAborted)
                    {
                        ExecuteAborting();
                        return;
                    }
                    DefferedTransactionAspect(() =>
                    {
                        transactionRecordsGroup.Delete();
                    });
                    _currentProgress++;
                }
                if (_isAborted)
                {
                    ExecuteAborting();
                    return;
                }
                DefferedTransactionAspect(() =>
                {
                    sessionRecordsGroup.Delete();
                });
                _currentProgress++;
            }
            ExecuteFinish();
        }
        catch (Exception exception)
        {
            // The exception is kept, the pending batch is rolled back, and the exception is
            // rethrown to the job runner.
            _exception = exception;
            ExecuteError();
            throw;
        }
    }

    public void Abort()
    {
        _isAborted = true;
    }

    private void ExecuteError()
    {
        RollbackDefferedTransaction();
    }

    private void ExecuteStart()
    {
        IsBusy = true;
    }

    private void ExecuteFinish()
    {
        IsBusy = false;

        try
        {
            // Commits the last partial batch, e.g. 23 deletions leave 3 uncommitted after the
            // commits at 10 and 20.
            if (_defferedTransaction?.IsActive() ?? false)
            {
                CommitDefferedTransaction();
            }
        }
        catch (Exception)
        {
            RollbackDefferedTransaction();
            throw;
        }
    }

    private void ExecuteAborting()
    {
        IsBusy = false;

        RollbackDefferedTransaction();
    }

    /// <summary>
    /// Starts a transaction lazily on the first deletion after each commit or rollback; a failing
    /// action rolls back the whole current batch before rethrowing.
    /// </summary>
    private void DefferedTransactionAspect(Action action)
    {
        if (_defferedTransaction == null)
        {
            _defferedTransaction = Session.Objects.StartTransaction();
        }

        try
        {
            action.Invoke();
            _defferedTransactionCounter++;
        }
        catch (Exception)
        {
            RollbackDefferedTransaction();
            throw;
        }
        if (_defferedTransactionCounter >= 10)
        {
            // The counter is reset before committing, so a failed commit still starts the next
            // batch at zero.
            _defferedTransactionCounter = 0;
            try
            {
                CommitDefferedTransaction();
            }
            catch (Exception)
            {
                RollbackDefferedTransaction();
                throw;
            }
        }

    }

    private void CommitDefferedTransaction()
    {
        _defferedTransaction?.Commit();
        // Clearing the field makes the next deletion open a fresh transaction.
        _defferedTransaction = null;
    }

    private void RollbackDefferedTransaction()
    {
        _defferedTransaction?.Rollback();
        _defferedTransaction = null;
    }

    public override void Dispose()
    {

    }
}
