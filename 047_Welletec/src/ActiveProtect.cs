/*
 * Polls a license manager on a background thread and raises StatusChanged whenever the converted
 * status differs from the last one seen. BeginChecking starts the worker; its first pass logs in,
 * later passes query the status, and between passes it sleeps up to ten minutes unless CheckStatus
 * wakes it. StopChecking signals both events and waits briefly, and the worker then logs out and
 * reports Unchecked. _LastStatus is read and written by both the worker and StopChecking.
 */
using System;
using System.Threading;

namespace Welletec
{
    public class ActiveProtect
    {
        private readonly int _ProdNumber;
        private readonly int _ProdTrialNumber;
        private readonly LicenseSingle _LicenseManager;

        private readonly ManualResetEvent _SleepResetEvent;
        private readonly ManualResetEvent _TerminateEvent;

        private Thread _Thread;
        private ProtectStatus _LastStatus;

        public ActiveProtect(int prodNumber, int prodTrialNumber)
        {
            _ProdNumber = prodNumber;
            _ProdTrialNumber = prodTrialNumber;

            _LicenseManager = new LicenseSingle(null, (uint)prodNumber);
            // Unchecked makes the worker's first pass call Login rather than GetStatus.
            _LastStatus = ProtectStatus.Unchecked;
            _SleepResetEvent = new ManualResetEvent(false);
            _TerminateEvent = new ManualResetEvent(false);
        }

        ~ActiveProtect()
        {
            StopChecking();
        }

        public event EventHandler<ProtectStatusChangedEventArgs> StatusChanged;

        public void BeginChecking()
        {
            // A second call while a worker exists does nothing, so one instance runs at most one
            // worker.
            if (_Thread != null)
                return;

            // Both events are reset so signals left by an earlier StopChecking do not end the new
            // worker at once.
            _TerminateEvent.Reset();
            _SleepResetEvent.Reset();
            var threadStart = new ThreadStart(CheckStatusThreadFunc);
            _Thread = new Thread(threadStart);
            _Thread.Start();
        }

        public void StopChecking()
        {
            if (_Thread == null)
                return;

            // The terminate event ends the loop at its next check, and the sleep event cuts the
            // ten-minute wait short so that check comes promptly.
            _TerminateEvent.Set();
            _SleepResetEvent.Set();

            // Join waits at most 250 ms; a worker still running after that is dropped here but
            // still logs out and raises StatusChanged later.
            if (_Thread.ThreadState == ThreadState.Running || _Thread.ThreadState == ThreadState.WaitSleepJoin)
                _Thread.Join(250);

            _Thread = null;
            // Resetting to Unchecked means a later BeginChecking logs in again.
            _LastStatus = ProtectStatus.Unchecked;
        }

        public void CheckStatus()
        {
            // Wakes the worker so the next check runs now rather than after up to ten minutes.
            _SleepResetEvent.Set();
        }
        /// <summary>
        /// Queries synchronously on the caller's thread, leaving _LastStatus untouched and raising
        /// no event.
        /// </summary>
        public ProtectStatus SingleCheckStatus()
        {
            return ConvertStatus(_LicenseManager.GetStatus());
        }

        /// <summary>
        /// Example: 27 gives Expired, while any unlisted code such as 3 gives Fail.
        /// </summary>
        private static ProtectStatus ConvertStatus(uint status)
        {
            switch (status)
            {
                case 0:
                    return ProtectStatus.Success;
                case 2:
                    return ProtectStatus.Unavailable;
                case 27:
                    return ProtectStatus.Expired;
                case 14:
                    return ProtectStatus.KeyNotFound;
                case 1:
                    return ProtectStatus.Unchecked;
                default:
                    break;
            }
            return ProtectStatus.Fail;
        }

        private void CheckStatusThreadFunc()
        {
            // The 1 ms timeout turns WaitOne into a poll that returns true only once the terminate
            // event is set.
            while (!_TerminateEvent.WaitOne(1, true))
            {
                // Reset before the check, so a CheckStatus arriving during the check still wakes
                // the following wait.
                _SleepResetEvent.Reset();
                
                ProtectStatus status;
                if (_LastStatus == ProtectStatus.Unchecked)
                    status = Login();
                else
                    status = GetStatus();

                // Identical results stay silent; only a change raises StatusChanged.
                if (status != _LastStatus)
                {
                    _LastStatus = status;
                    RiseStatusChanged();
                }

                _SleepResetEvent.WaitOne(TimeSpan.FromMinutes(10), true);
            }

            // On exit StatusChanged is raised with Unchecked even if that was already the last
            // status.
            Logout();
            _LastStatus = ProtectStatus.Unchecked;
            RiseStatusChanged();
        }

        private ProtectStatus Login()
        {
            try
            {
                _LicenseManager.Login();
                return ProtectStatus.Success;
            }
            catch (LicenseException e)
            {
                // Exceptions other than LicenseException are not caught here and propagate out of
                // the worker thread.
                return ConvertStatus((uint)e.GrdlicStatus);
            }
        }

        private void Logout()
        {
            try
            {
                // Any logout failure is swallowed so the worker can still report Unchecked.
                _LicenseManager.Logout();
            }
            catch (Exception)
            {
            }
        }

        private ProtectStatus GetStatus()
        {
           return ConvertStatus(_LicenseManager.GetStatus());
        }

        private void RiseStatusChanged()
        {
            // Handlers run on the calling thread, which is the worker for every call made inside
            // this class.
            StatusChanged?.Invoke(this, new ProtectStatusChangedEventArgs(_LastStatus));
        }
    }
}
