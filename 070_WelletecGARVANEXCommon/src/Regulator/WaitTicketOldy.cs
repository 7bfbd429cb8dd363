/*
 * A ticket for one item waiting its turn in a queue, holding two manual-reset events: one is
 * signaled when the item may proceed (Busy), the other when its processing ends (Complete or
 * Cancel). Waiters call WaitBusy to block until the item is allowed and WaitComplete to block
 * until it finishes, each returning false on timeout or when a handle is gone. Complete and Cancel
 * set the completion event first and then dispose both handles. disposeLock guards handle swapping
 * and disposal against concurrent waits.
 */
using System;
using System.Threading;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Common.Regulator
{
    /// <summary>
    /// Сведения об ожидающем объекте
    /// </summary>
    public class WaitTicketOldy<T> where T : IEquatable<T>
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        public T Id;
        /// <summary>
        /// Позиция в очереди
        /// </summary>
        public int Number { get; set; }
        /// <summary>
        /// Событие разрешения действия для этого элемента
        /// </summary>
        ManualResetEvent BusyHandle;
        /// <summary>
        /// Событие освобождения ресурсов для следующего элемента после выполнения действия для этого элемента
        /// </summary>
        ManualResetEvent CompleteHandle;
        /// <summary>
        /// Для таймаута разрешения
        /// </summary>
        public DateTime CreateTime { get; set; } = DateTime.Now;

        /// <summary>
        /// Для отложенного создания данных
        /// </summary>
        public bool Changed { get; set; } = false;
        /// <summary>
        /// Changed is only ever set here, never cleared; together with Skipped it silences the
        /// null-handle error logs in WaitBusy and WaitComplete.
        /// </summary>
        public void Change()
        {
            if (!Changed)
                Changed = true;
        }

        /// <summary>
        /// Если требуется подставить другой объект   
        /// </summary>
        public bool Instead { get; set; } = false;
        public bool Skipped { get; private set; } = false;
        /// <summary>
        /// Once set, Skipped stays true because its setter is private.
        /// </summary>
        public void Skip (string reason)
        {
            if (!Skipped)
                Skipped = true;
        }
        private bool disposed = false;
        /// <summary>
        /// True after Dispose, and also whenever either handle is null.
        /// </summary>
        public bool Disposed => (CompleteHandle == null || BusyHandle == null || disposed);

        readonly object disposeLock = new();

        /// <summary>
        /// Seconds used by Overdue; the constructor replaces the default.
        /// </summary>
        public int LifeLimitSec = 600;
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="id">Идентификатор</param>
        /// <param name="number">Позиция в очереди</param>
        public WaitTicketOldy(T id, int number, int lifeLimitSec, string source, string parentDesc)
        {
            Id = id;
            Number = number;
            LifeLimitSec = lifeLimitSec;
            BusyHandle = new ManualResetEvent(false);
            CompleteHandle = new ManualResetEvent(false);
			Source = source;
			ParentDesc = parentDesc;
		}
		/// <summary>
		/// Источник
		/// </summary>
		public string Source { get; set; }

		public string Caption => "WaitingQueue(" + ParentDesc + "): WaitTicket";
		string ParentDesc;
		/// <summary>
		/// Example: LifeLimitSec 600 and CreateTime 10:00:00 gives true at 10:10:01 (601 s &gt;
		/// 600) but false at exactly 600 s.
		/// </summary>
		public bool Overdue => DateTime.Now.Subtract(CreateTime).TotalSeconds > LifeLimitSec;

		/// <summary>
		/// An already disposed ticket counts as success. The handle is copied under the lock and
		/// waited on outside it, so Busy and Dispose are not blocked for the whole wait.
		/// </summary>
		internal bool WaitBusy(int timeoutSec, string source, ILogger logger)
		{

			ManualResetEvent busy_handle = null;
			lock (disposeLock)
			{
				if (disposed)
					return true;

				busy_handle = BusyHandle;
			}
			if (busy_handle != null)
			{
				// The timeout is given in seconds, so 30 becomes 30000 ms.
				if (!busy_handle.WaitOne(timeoutSec * 1000))
				{
					lock (disposeLock)
					{
						if (!disposed)
						{
							// On timeout the unsignaled handle is swapped for a fresh one and the
							// old one is disposed, unless Dispose already ran. A later Busy then
							// sets the new event.
							BusyHandle = new ManualResetEvent(false);
							busy_handle.Dispose();
						}
					}
					if (logger != null)
					{
						CommonData.LogError(logger, $"{Caption}.WaitBusy({source}): Превышено время ожидания очереди обработки {this} §{Source}.");
					}
					return false;
				}
			}
			else
			{
				// A null handle yields false, and the error is logged only for tickets neither
				// skipped nor changed.
				if (!Skipped && !Changed && logger != null)
				{
					CommonData.LogError(logger, $"{Caption}.WaitBusy({source}): BusyHandle is null!! {this} §{Source}.");
				}
				return false;
			}
			return true;
		}
		/// <summary>
		/// There is no disposed check here, so after Dispose has nulled the handle this returns
		/// false.
		/// </summary>
		internal bool WaitComplete(int timeoutSec, string source, ILogger logger)
		{
			ManualResetEvent complete_handle = null;
			lock (disposeLock)
			{
				complete_handle = CompleteHandle;
			}
			if (complete_handle != null)
			{
				bool signaled;
				try
				{
					signaled = complete_handle.WaitOne(timeoutSec * 1000);
				}
				catch (ObjectDisposedException)
				{
					// The handle is disposed only after Complete or Cancel has run.
					return true;
				}
				if (!signaled)
				{
					if (logger != null)
					{
						CommonData.LogError(logger, $"{Caption}.WaitComplete({ source}): Превышено время ожидания окончания обработки {this} §{Source}.");
					}
					return false;
				}
			}
			else
			{
				if (!Skipped && !Changed && logger != null)
				{
					CommonData.LogError(logger, $"{Caption}.WaitComplete({ source}): CompleteHandle is null!!! {this} §{Source}.");
				}

				return false;
			}

			return true;
		}
		internal void Busy(string reason, ILogger logger)
		{
			if (logger != null)
			{
				CommonData.LogInfo(logger, $"{Caption}.Busy: Разрешена обработка элемента {this} §{Source} Причина: {reason}");
			}
			// Overdue now counts from the moment processing was allowed, not from creation.
			CreateTime = DateTime.Now;
			lock (disposeLock)
			{
				// Setting the event under the lock keeps it from touching a handle that Dispose or
				// WaitBusy is disposing at the same moment.
				BusyHandle?.Set();
			}
		}
		internal void Complete(string reason, ILogger logger)
		{
			if (logger != null)
			{
				CommonData.LogInfo(logger, $"{Caption}.Complete: Завершена обработка элемента {this} §{Source} Причина: {reason}");
			}
			// The event is set before Dispose, so threads already inside WaitOne wake with true.
			// Later callers find a null handle.
			CompleteHandle?.Set();
			Dispose("Complete " + reason);
		}

		internal void Cancel(string reason, ILogger logger)
		{
			if (logger != null)
			{
				CommonData.LogWarning(logger, $"{Caption}.Cancel: Отменена обработка элемента {this} §{Source} Причина: {reason} Life: {CreateTime.ToString("HH:mm:ss:ff")} - {DateTime.Now.ToString("HH:mm:ss:ff")}");
			}
			// Behaves the same as Complete but logs a warning with the span from CreateTime to
			// now.
			CompleteHandle?.Set();
			Dispose("Cancel " + reason);

		}

		public void Dispose(string source)
		{
			Dispose();
		}

		/// <summary>
		/// Repeated calls do nothing, because the disposed flag is checked under the lock.
		/// </summary>
		public void Dispose()
		{
			lock (disposeLock)
			{
				if (disposed) return;
				BusyHandle?.Dispose();
				CompleteHandle?.Dispose();
				BusyHandle = null;
				CompleteHandle = null;
				disposed = true;
			}
		}
		/// <summary>
		/// Example: Id 42 with Number 3 gives "42[3]", as seen in log messages.
		/// </summary>
		public override string ToString()
		{
			return $"{Id}[{Number}]";
		}
	}

}
