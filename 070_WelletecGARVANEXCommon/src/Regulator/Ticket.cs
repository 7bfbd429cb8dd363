using System;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Common.Regulator
{
    /// <summary>
    /// Билет, выдаётся регулятором клиенту, чтобы тот мог занять заданный слот пулла
    /// </summary>
    /// <typeparam name="T">Тип владельца</typeparam>
    public class Ticket<T> : IDisposable where T : IEquatable<T>
    {
        /// <summary>
        /// Номер билета
        /// </summary>
        public int TiketNumber { get; private set; }

        /// <summary>
        /// Владелец билета
        /// </summary>
        public T TiketOwner { get; set; }

        /// <summary>
        /// Группа, с помощью которой клиент создал этот билет
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Таймер периодического обновления билета
        /// </summary>
        private System.Threading.Timer _timer;

        /// <summary>
        /// Подключение, связанное с билетом
        /// </summary>
        /// <remarks>Закрывается при освобождении билета</remarks>
        public IDisposable Connection { get; set; }

        /// <summary>
        /// Билет валиден, если он выдан и с момента выдачи прошло не больше заданного интервала
        /// </summary>
        public bool IsValid
        {
            get
            {
                // DateTime.MinValue marks a ticket that was never issued.
                if (IssueTime == DateTime.MinValue)
                {
                    return false;
                }

                var ts = DateTime.Now.Subtract(IssueTime);

                // Before StartTimer sets _interval, the comparison with a null TimeSpan? is false,
                // so an issued ticket counts as valid.
                if (ts > _interval)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// _interval - это интервал таймаута, задаётся в StartTimer()
        /// </summary>
        private TimeSpan? _interval;
        private TicketCallback _callBack;

        /// <summary>
        /// Отметка о выдаче билета, DateTime.MinValue означает, что билет не выдан
        /// </summary>
        public DateTime IssueTime { get; set; }

        public Ticket(int number)
        {
            TiketNumber = number;
        }

        public void StartTimer(int second, TicketCallback callBack)
        {
            var issueTime = IssueTime;

            _interval = TimeSpan.FromSeconds(second);

            _callBack = callBack;

            // Disposes any earlier timer so only one timeout is pending per ticket.
            _timer?.Dispose();

            // One-shot timer: due after second*1000 ms, period -1 disables repeats. For second =
            // 30 the callback runs once after 30000 ms.
            _timer = new System.Threading.Timer(s =>
            {
                // The callback fires only if IssueTime still equals the value captured when the
                // timer started; reissuing the ticket in between silences this stale timer.
                if (issueTime == IssueTime)
                {
                    callBack?.Invoke(this);
                }
            }, null, second * 1000, -1);
        }

        public void StopTimer()
        {
            _timer?.Dispose();
        }

        public void RestartTimer()
        {
            StopTimer();

            // Blocks the calling thread for 20 ms before restarting.
            Task.Delay(20).Wait();

            // Reuses the last interval and callback; if StartTimer was never called, the interval
            // falls back to 1 second and the callback stays null.
            StartTimer((int)(_interval?.TotalSeconds ?? 1), _callBack);
        }

        public async Task RestartTimerAsync()
        {
            StopTimer();

            await Task.Delay(20);

            StartTimer((int)(_interval?.TotalSeconds ?? 1), _callBack);
        }

        /// <summary>
        /// Закрывает подключение и останавливает таймер
        /// </summary>
        public void Dispose()
        {
            if (Connection != null)
            {
                // Connection is cleared after closing, so a second Dispose does nothing.
                Connection.Dispose();
                Connection = null;
            }

            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }
    }

}
