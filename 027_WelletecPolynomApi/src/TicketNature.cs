namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Характер изменений
    /// </summary>
    public enum TicketNature : byte
    {
        /// <summary>
        /// Еще не определено
        /// </summary>
        None,
        /// <summary>
        /// Добавление
        /// </summary>
        Addition,
        /// <summary>
        /// Изменение
        /// </summary>
        Changing,
        /// <summary>
        /// Удаление
        /// </summary>
        Deletion
    };
}
