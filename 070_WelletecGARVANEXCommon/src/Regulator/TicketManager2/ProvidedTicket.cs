using System;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Common.Regulator.TicketManager2
{
    /// <summary>
    ///     Билет из менеджера ProvidedTicketManager
    /// </summary>
    /// <typeparam name="K">Тип прикриплемого объекта</typeparam>
    public class ProvidedTicket<T, K> : IDisposable where T : IEquatable<T>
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
        /// Guid.Empty until the constructor runs; ReturnTicket compares this with the manager's id
        /// and refuses tickets from another manager.
        /// </summary>
        public System.Guid ParentManagerId { get; private set; } = Guid.Empty;


        /// <summary>
        /// Исключить ли билет из очереди на возврат
        /// Необходимо например при получении прикрепляемого объекта соединения с БД и последующим обрывом этого соединения
        /// </summary>
        public bool IsBad { get; set; } = false;

        private Timer _timer;
        private TimeSpan? _interval;
        private TicketCallback _callBack;
        private bool _disposed = false;
        private string _source = string.Empty;


        /// <summary>
        /// Источник: имя метода, выдавшего билет (debug)
        /// </summary>
        public string Source => _source;

        /// <summary>
        ///  Имя группы (debug)
        /// </summary>
        public string GroupName { get; set; } = string.Empty;

        /// <summary>
        /// Прикрепляемый объект
        /// </summary>
        public K Attachment { get; set; }

        /// <summary>
        /// Валиден ли билет (время жизни)
        /// </summary>
        public bool IsValid
        {
            get
            {
                // A disposed or never-issued ticket is invalid. While _interval is null (no timer
                // started), the lifted comparison is false, so the ticket never expires.
                if (_disposed) return false;
                if (IssueTime == DateTime.MinValue) return false;
                var span = DateTime.Now.Subtract(IssueTime);
                if (span > _interval) return false;
                return true;
            }
        }

        /// <summary>
        /// Был ли вызван метод Dispose()
        /// </summary>
        public bool IsDisposed => _disposed;

        /// <summary>
        /// MinValue marks "not issued". PutInQueue resets IssueTime to this value on return.
        /// </summary>
        private DateTime _issueTime = DateTime.MinValue;

        /// <summary>
        /// Время выдачи билета
        /// </summary>
        public DateTime IssueTime
        {
            get
            {
                return _issueTime;
            }
            set
            {
                _issueTime = value;
                // LastIssueTime only moves forward, so resetting IssueTime to MinValue on return
                // keeps the last issue time. The idle sweep depends on that.
                if (_issueTime > LastIssueTime) LastIssueTime = _issueTime;
            }
        }

        /// <summary>
        /// Время последней выдачи билета
        /// </summary>
        public DateTime LastIssueTime { get; private set; }



        /// <summary>
        ///  Создание нового билета
        /// </summary>
        /// <param name="number">Номер билета</param>
        public ProvidedTicket(int number, Guid managerId, string source)
        {
            TiketNumber = number; ;
            ParentManagerId = managerId;
            _source = source;
        }

        /// <summary>
        /// Запуск таймера для билета
        /// </summary>
        /// <param name="second"></param>
        /// <param name="callBack"></param>
        public void StartTimer(int second, TicketCallback callBack)
        {
            if (_disposed) throw new ObjectDisposedException("Ticket is disposed!");
            // The issue time is captured so a timer that fires after the ticket was returned and
            // reissued does not force back the new holder's ticket.
            var issue = IssueTime;
            _interval = TimeSpan.FromSeconds(second);
            _callBack = callBack;

            // Only one timer per ticket; starting again replaces the old one.
            _timer?.Dispose();
            _timer = new Timer((s) =>
            {
                // Period -1 makes this a one-shot timer, due after second*1000 ms. For example, 30
                // gives 30000 ms.
                if (issue == IssueTime) callBack?.Invoke(this);
            }, null, second * 1000, -1);
        }

        /// <summary>
        /// Остановить таймер для билета
        /// </summary>
        public void StopTimer()
        {
            _timer?.Dispose();
        }

        /// <summary>
        /// Перезапуск таймера для билета
        /// </summary>
        public void RestartTimer()
        {
            StopTimer();
            // The 20 ms pause comes before the restart. RestartTimer blocks the calling thread for
            // it.
            Task.Delay(20).Wait();
            // With no interval set, the restart falls back to 1 second. Fractional seconds are
            // truncated.
            StartTimer((int)(_interval?.TotalSeconds ?? 1), _callBack);
        }

        /// <summary>
        /// Перезапуск таймера для билета
        /// </summary>
        public async Task RestartTimerAsync()
        {
            StopTimer();
            await Task.Delay(20);
            StartTimer((int)(_interval?.TotalSeconds ?? 1), _callBack);
        }

        public void Dispose()
        {
            _timer?.Dispose();
            _timer = null;
            // Dispose releases the attachment too, so a caller that keeps using Attachment after
            // Dispose finds default(K).
            if (Attachment is IDisposable d) d.Dispose();
            Attachment = default(K);
            _disposed = true;
        }

    }
}
