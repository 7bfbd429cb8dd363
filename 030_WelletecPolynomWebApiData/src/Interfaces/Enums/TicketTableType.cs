namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// Selects a ticket list by direction and stage. All spans inactive, sent and received;
    /// Finished and Completed hold the same final statuses, sent versus received.
    /// </summary>
    public enum TicketTableType
    {
        /// <summary>
        /// заявки-черновики
        /// </summary>
        Inactive = 0,
        /// <summary>
        /// отправленные заявки в обработке
        /// </summary>
        OutBox = 1,
        /// <summary>
        /// отправленные заявки с последним статусом: завершенные, отказанные, отмененные и возвращенные
        /// </summary>
        Finished = 2,
        /// <summary>
        /// заявки полученные в обработку в обработке
        /// </summary>
        InBox = 3,
        /// <summary>
        /// заявки полученные в обработку с последним статусом: завершенные, отказанные, отмененные и возвращенные
        /// </summary>
        Completed = 4,
        /// <summary>
        /// все заявки: неактивные, отправленные и полученные
        /// </summary>
        All = 5
    }
}
