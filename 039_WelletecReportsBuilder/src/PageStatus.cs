namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Состояние листа
    /// </summary>
    public enum PageStatus
    {
        /// <summary>
        /// Был изменен.
        /// </summary>
        Changed = 0b0,

        /// <summary>
        /// Был добавлен.
        /// </summary>
        Added = 0b1,

        /// <summary>
        /// Был удален.
        /// </summary>
        Deleted = 0b10,

        /// <summary>
        /// Не был изменен.
        /// </summary>
        Unchanged = 0b11
    }
}
