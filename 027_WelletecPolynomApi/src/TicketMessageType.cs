namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Тип сообщения
    /// </summary>
    public enum TicketMessageType : byte
    {
        /// <summary>
        /// Еще не определено
        /// </summary>
        None,
        /// <summary>
        /// Комментарий
        /// </summary>
        Comment,
        /// <summary>
        /// Системное событие
        /// </summary>
        SystemEvent
    };
}
