namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Результат выполнения операций с группой записей в журнале
    /// </summary>
    public enum TransactionRecordsGroupResult : byte
    {
        /// <summary>
        /// Результат неопределен
        /// </summary>
        Undefined,

        /// <summary>
        /// Группа записей была совершена
        /// </summary>
        Commited,

        /// <summary>
        /// Была произведена откат группы записей
        /// </summary>
        RolledBack,
    }
}
