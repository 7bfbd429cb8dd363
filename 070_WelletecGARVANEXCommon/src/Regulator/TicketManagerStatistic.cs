/*
 * Tracks ticket counts and wait and use times for a ticket-issuing regulator, and periodically
 * writes them to a logger as a text report. Callers record each wait or use time by assigning
 * WaitTime or TicketUseTime, whose setters update the minimum, maximum and running average; the
 * other counters are plain properties the caller keeps up to date. A timer started in the
 * constructor fires at the given interval and logs ToString() whenever WriteToLog is true. Dispose
 * disposes that timer, which ends the periodic reporting.
 */
using System;
using System.Text;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Common.Regulator
{
    public class TicketManagerStatistic: IDisposable
    {
        private bool _disposed = false;
        private ILogger? _logger;
        private System.Timers.Timer _timer;
        private long _waitTime = 0,
            _maxWaitTime = 0,
            _avrWaitTime = 0;
        private long _ticketUseTime = 0,
            _maxTicketUseTime = 0,
            _avrTicketUseTime = 0;
        /// <summary>
        /// Sample counts for the two running averages; each is the divisor for the next incremental
        /// mean update.
        /// </summary>
        private long _avrUsedCount = 0, _avrWaitCount = 0;

        public long WaitingCount { get; set; } = 0;
        public long DidntWait { get; set; } = 0;
        public long MaxWaitTime { get { return _maxWaitTime; } }
        public long MinWaitTime { get { return _minWaitTime; } }
        public long AvrWaitTime { get { return _avrWaitTime; } }
        public bool IsDisposed { get { return _disposed; } }
        public long WaitTime
        {
            get
            {
                return _waitTime;
            }
            // Updates the mean incrementally as avg += (x - avg) / n with integer division, so the
            // result truncates. Example: avg 0, first sample 10 gives n=1 and avg 10; a second
            // sample of 15 gives n=2 and avg 10 + 5/2 = 12, not 12.5.
            set
            {
                _waitTime = value;
                _avrWaitCount++;
                _minWaitTime = _waitTime < _minWaitTime ? _waitTime : _minWaitTime;
                _maxWaitTime = _waitTime > _maxWaitTime ? _waitTime : _maxWaitTime;
                _avrWaitTime = _avrWaitTime + (_waitTime - _avrWaitTime) / _avrWaitCount;
            }
        }
        /// <summary>
        /// Starts at long.MaxValue so the first sample always replaces it; until then MinWaitTime
        /// reports long.MaxValue.
        /// </summary>
        private long _minWaitTime = long.MaxValue;
        /// <summary>
        /// -1 means no sample has been recorded yet, so MinTicketUseTime reports -1 until the first
        /// assignment.
        /// </summary>
        private long _minTicketUseTime = -1;

        public long MinTicketUseTime { get { return _minTicketUseTime; } }
        public long MaxTicketUseTime { get { return _maxTicketUseTime; } }
        public long AvrTicketUseTime { get { return _avrTicketUseTime; } }

        public long TicketUseTime
        {
            get
            {
                return _ticketUseTime;
            }
            set
            {
                _ticketUseTime = value;
                _avrUsedCount++;
                // Seeds the minimum with the first sample; otherwise the -1 marker would always
                // win the comparison below.
                if (_minTicketUseTime == -1) _minTicketUseTime = _ticketUseTime;
                _minTicketUseTime = _ticketUseTime < _minTicketUseTime ? _ticketUseTime : _minTicketUseTime;
                _maxTicketUseTime = _ticketUseTime > _maxTicketUseTime ? _ticketUseTime : _maxTicketUseTime;
                _avrTicketUseTime = _avrTicketUseTime + (_ticketUseTime - _avrTicketUseTime) / _avrUsedCount;
            }
        }
        public int TicketLiveTimeSec { get; set; }
        public int TotalTicket { get; set; }
        public int IssuedTicket { get; set; }
        public int TotalIssuedTicket { get; set; }
        public int TotalBackTicket { get; set; }
        public int TotalBackTimeTicket { get; set; }
        public bool WriteToLog { get; set; } = false;


        /// <summary>
        /// The interval is given in seconds and converted to milliseconds. System.Timers.Timer
        /// rejects an interval of zero or less, so LogerWriteTimeSec must be positive.
        /// </summary>
        public TicketManagerStatistic(int LogerWriteTimeSec, ILogger? logger)
        {
            _logger = logger;
            _timer = new System.Timers.Timer(LogerWriteTimeSec * 1000);
            // Runs on a thread-pool thread. With a null logger, the first tick stops the timer and
            // nothing is logged.
            _timer.Elapsed += (sender, e) =>
            {
                if (_logger == null) _timer.Stop();
                if (WriteToLog) _logger?.LogInformation(ToString());
            };
            _timer.Start();
        }

        /// <summary>
        /// "Remaining" is computed as TotalTicket minus IssuedTicket. The header line carries the
        /// current local time.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strStat = new();
            strStat.AppendLine();
            strStat.AppendLine($"--- TicketManager statistic [{DateTime.Now}] ---");
            strStat.AppendLine($"\tВсего билетов:                        {this.TotalTicket}");
            strStat.AppendLine($"\tИз них выдано:                        {this.IssuedTicket}");
            strStat.AppendLine($"\tОсталось:                             {this.TotalTicket - this.IssuedTicket}");
            strStat.AppendLine($"\tВремя жизни билетов (с.):             {this.TicketLiveTimeSec}");
            strStat.AppendLine($"\tВсего выдано билетов:                 {this.TotalIssuedTicket}");
            strStat.AppendLine($"\tБилетов вернули:                      {this.TotalBackTicket}");
            strStat.AppendLine($"\tБилетов отозвано по таймауту:         {this.TotalBackTimeTicket}");
            strStat.AppendLine($"\tМin время ожидания (мс.):             {this.MinWaitTime}");
            strStat.AppendLine($"\tМах время ожидания (мс.):             {this.MaxWaitTime}");
            strStat.AppendLine($"\tСреднее время ожидания (мс.):         {this.AvrWaitTime}");

            strStat.AppendLine($"\tМin время использования (мс.):        {this.MinTicketUseTime}");
            strStat.AppendLine($"\tМах время использования (мс.):        {this.MaxTicketUseTime}");
            strStat.AppendLine($"\tСреднее время использования (мс.):    {this.AvrTicketUseTime}");

            strStat.AppendLine($"\tСейчас ожидают:                       {this.WaitingCount}");
            strStat.AppendLine($"\tНе дождались выдачи:                  {this.DidntWait}");
            strStat.AppendLine("------------------------------------------------");
            return strStat.ToString();
        }

        public void Dispose()
        {
            Dispose(true);
            // Подавить финализацию.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag turns repeated calls into no-ops. The timer is disposed only when
        /// disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _timer.Dispose();
                }
                _disposed = true;
            }
        }
    }

}
