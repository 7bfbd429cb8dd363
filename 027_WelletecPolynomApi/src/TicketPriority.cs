namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Приоритет
    /// </summary>
    public enum TicketPriority : byte
    {
        /// <summary>
        /// Еще не определено
        /// </summary>
        None,
        /// <summary>
        /// Низкий
        /// </summary>
        Low,
        /// <summary>
        /// Средний
        /// </summary>
        Medium,
        /// <summary>
        /// Высокий
        /// </summary>
        High,
        /// <summary>
        /// Максимальный
        /// </summary>
        Maximum
    };
}
