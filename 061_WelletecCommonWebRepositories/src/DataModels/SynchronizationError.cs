using System;

namespace Welletec.Common.Web.Repositories.DataModels
{
    /// <summary>
    /// Объект ошибки синхронизации на узле.
    /// </summary>
    public record SynchronizationError
    {
        /// <summary>
        /// Возвращает или задаёт отметку времени возникновения ошибки.
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Возвращает или задаёт код ошибки.
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// Возвращает или задаёт описание ошибки.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Возвращает или задаёт очередь, к которой относится ошибка.
        /// </summary>
        public string Queue { get; set; }

        /// <summary>
        /// Возвращает или задаёт данные, вызвавшие ошибку.
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SynchronizationError"/>.
        /// </summary>
        public SynchronizationError()
        {
            // Only the string fields get non-null defaults here. Timestamp stays DateTime.MinValue
            // with DateTimeKind.Unspecified, and Code stays 0, until they are assigned.
            Description = string.Empty;
            Queue = string.Empty;
            Data = string.Empty;
        }
    }
}
