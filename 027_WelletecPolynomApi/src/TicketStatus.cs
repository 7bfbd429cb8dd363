namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Состояние заявки
    /// </summary>
    public enum TicketStatus : byte
    {
        /// <summary>
        /// Еще не определено
        /// </summary>
        None,
        /// <summary>
        /// Неактивна
        /// Возможные действия с заявкой: удаление.
        /// </summary>
        Inactive,
        /// <summary>
        /// Отменена
        /// </summary>
        Canceled,
        /// <summary>
        /// Активна
        /// Переводит состояния заявки в Inactive
        /// автоматически при удалении последнего объекта привязанного к заявке.
        /// При активации состояния заявки вызывается XML низкоуровневых команд «ActivationReject».
        /// Возможные действия с заявкой:  активация, удаление.
        /// </summary>
        Active,
        /// <summary>
        /// Возвращена
        /// </summary>
        Returned,
        /// <summary>
        /// Отклонена
        /// </summary>
        Rejected,
        /// <summary>
        /// Выполнена
        ///  При выполнении или закрытии заявки передается XML низкоуровневых команд «ActivationDone».
        /// </summary>
        Completed
    };
}
