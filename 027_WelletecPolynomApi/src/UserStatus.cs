namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Account state; Blocked and Dismissed accounts are not saved to the database when the
    /// transaction commits.
    /// </summary>
    public enum UserStatus
    {
        /// <summary>
        /// Пользовательская учетная запись не заблокирована и не удалена
        /// </summary>
        Normal,

        /// <summary>
        /// Пользовательская учетная запись заблокирована,
        /// и не будет сохранена в базе данных при фиксации транзакции.
        /// </summary>
        Blocked,

        /// <summary>
        /// Пользовательская учетная запись удалена и не будет сохранена
        /// в базе данных при фиксации транзакции
        /// </summary>
        Dismissed,
    }
}
