using Avalonia.Threading;

namespace Welletec.Common.Web.Integration.AUI
{
    /// <summary>State of a dialog's view model: the buttons are enabled only in Normal.</summary>
    internal enum DialogState
    {
        Initializing,
        Normal,
        Busy
    }

    /// <summary>Counts the seconds left until a server session expires, on the UI thread.</summary>
    internal sealed class DeadlineTimer
    {
        private readonly DispatcherTimer _Timer;
        private readonly DateTime _Deadline;

        public DeadlineTimer(DateTime deadlineUtc, Action<int> tick, Action elapsed)
        {
            _Deadline = deadlineUtc;
            _Timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _Timer.Tick += (_, _) =>
            {
                tick(SecondsLeft);
                if (SecondsLeft > 0)
                    return;
                _Timer.Stop();
                elapsed();
            };
            _Timer.Start();
        }

        public int SecondsLeft => Math.Max(0, (int)Math.Ceiling((_Deadline - DateTime.UtcNow).TotalSeconds));

        public void Stop() => _Timer.Stop();
    }
}
