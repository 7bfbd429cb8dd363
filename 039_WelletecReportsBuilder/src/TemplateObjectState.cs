namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Состояние компонента шаблона.
    /// </summary>
    public enum TemplateObjectState
    {
        /// <summary>
        /// Оригинальный.
        /// </summary>
        Original = 0,

        /// <summary>
        /// Изменённый.
        /// </summary>
        Changed = 1,

        /// <summary>
        /// Добавленный.
        /// </summary>
        Added = 2,

        /// <summary>
        /// Удаленный.
        /// </summary>
        Deleted = 3,

        /// <summary>
        /// Неизвестный.
        /// </summary>
        Unknown = 4,

        /// <summary>
        /// Отсутствующий.
        /// </summary>
        None = 5,
    }
}
