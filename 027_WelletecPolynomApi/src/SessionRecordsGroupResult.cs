namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Результат операции с группой записей в сессии
    /// </summary>
    public enum SessionRecordsGroupResult : byte
    {
        /// <summary>
        /// Группа записей была открыта
        /// </summary>
        Opened,

        /// <summary>
        /// Группа записей была закрыта
        /// </summary>
        Closed,

        /// <summary>
        /// Не удалось создать группу записей
        /// </summary>
        Failed,
    }
}
