using System;

namespace Welletec.GARVANEX.Common.Regulator
{
    using Microsoft.Extensions.Logging;
    using System;


    /// <summary>
    /// Статистика очереди на основе счетчика последовательных событий/запросов.
    /// Накопление статистики времени ожидания выполнения запросов.
    /// </summary>
    public class QueueStat
    {
        private ILogger logger;

        /// <summary>
        /// Счётчик последовательных запросов на выполнение.. 
        /// </summary>
        private long queueSize;
        /// <summary>
        /// Счётчик последовательных выполнений запросов (вошли в работу).
        /// </summary>
        private long busySize;

        /// <summary>
        /// Время ожидания максимальное.
        /// </summary>
        private long MaxWaitMSec;

        /// <summary>
        /// Время ожидания минимальное.
        /// </summary>
        private long MinWaitMSec;

        /// <summary>
        /// Время предыдущего выполнения запроса по времени. 
        /// </summary>
        private DateTime PrevTime { get; set; } = DateTime.Now;

        /// <summary>
        /// Конструктор статистики по очереди событий/запросов.
        /// </summary>
        public QueueStat(ILogger _logger)
        {
            logger = _logger;
        }


        /// <summary>
        /// Длина очереди запросов на выполнение.
        /// </summary>
        public long QueueSize
        {
            // 0. предыдущее назначение не обнуляет значения
            get
            {
                return queueSize;
            }
            set
            {
                // Only a larger value is stored, so assigning the current queue length keeps the
                // peak since the last reset. For example, assigning 3, 5 and then 2 leaves 5. Only
                // Reset lowers it.
                if (value > queueSize)
                {
                    queueSize = value;
                }
            }
        }

        /// <summary>
        /// Длина очереди запросов актуальных на выполнение.
        /// </summary>
        public long BusySize 
        { 
            get
            {
                return busySize;
            }
            set
            {
                // Same peak rule as QueueSize. A smaller value assigned here is ignored, so this
                // holds the largest in-progress count seen.
                if (value > busySize)
                {
                    busySize = value;
                }

            }
        }

        /// <summary>
        /// Счетчик отмененных. 
        /// </summary>
        public long Cancelled { get; set; }

        /// <summary>
        /// Счетчик запросов на выполнение. 
        /// </summary>
        public long Added { get; set; }

        /// <summary>
        /// Счетчик запросов выполнения. 
        /// </summary>
        public long Busy { get; set; }

        /// <summary>
        /// Счетчик выполненных запросов. 
        /// </summary>
        public long Completed { get; set; }

        /// <summary>
        /// Время ожидания выполнения запроса. 
        /// </summary>
        public long WaitMSec
        {
            set
            {
                // Each assignment can only widen the min/max range. There is no getter, so the
                // extremes are read only inside this class.
                if (value < MinWaitMSec)
                {
                    MinWaitMSec = value;
                }

                if (value > MaxWaitMSec)
                {
                    MaxWaitMSec = value;
                }

            }
        }

        /// <summary>
        /// Получение информации.
        /// </summary>
        public String GetInfo()
        {
            // QueueSize and BusySize here are peak values since the last reset, not current
            // lengths.
            return String.Format("Added {0} Busy {1} Completed {2} Cancelled {3} MaxQueueSize {4} MaxBusySize {5}"
               , Added, Busy, Completed, Cancelled, QueueSize, BusySize); 
        }

        /// <summary>
        /// Обнуление значений статистики. Статистика набирается между сбросами.
        /// </summary>
        public void Reset()
        {
            // The backing fields are written directly because the setters would reject 0 as
            // smaller than the stored peak.
            queueSize = 0;
            busySize = 0;

            // These counters are plain auto-properties; callers change them with ordinary
            // assignments and no locking shown here.
            Cancelled = 0;
            Added = 0;
            Busy = 0;
            Completed = 0;
        }

    }
}
