namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// Статус запроса
    /// </summary>
    public enum TicketStatus : byte
    {
        /// <summary>
        /// В обработанных, значит он находится во вкладке Завершенные
        /// </summary>
        None = 0x00,
        
        /// <summary>
        /// В неактивных
        /// </summary>
        Inactive = 0x01,
        
        /// <summary>
        /// В неактивных
        /// </summary>
        Canceled = 0x02,
        
        /// <summary>
        /// В исходящих, значит он находится во вкладке На исполнение
        /// </summary>
        Active = 0x03,

        /// <summary>
        /// В обработанных, значит он находится во вкладке Завершенные
        /// </summary>
        Returned = 0x04,

        /// <summary>
        /// В обработанных, значит он находится во вкладке Завершенные
        /// </summary>
        Rejected = 0x05,

        /// <summary>
        /// В обработанных, значит он находится во вкладке Завершенные
        /// </summary>
        Completed = 0x06
    }
}
