namespace Welletec
{
    /// <summary>
    /// Состояние выпуска модулей логики, форматов обмена, параметризаций
    /// </summary>
    public enum ProtectStatus
    {
        /// <summary>
        /// Проверка не проводилась
        /// </summary>
        Unchecked = -1,
        /// <summary>
        /// Успешная проверка
        /// </summary>
        Success = 0,
        /// <summary>
        /// Проверка не пройдена, исполнение откачено.
        /// </summary>
        Fail = 1,
        /// <summary>
        /// Лицензионное соглашение с поставщиком приложения утратило свое действие.
        /// Проверка не проводится
        /// </summary>
        Unavailable = 2,
        /// <summary>
        /// Лицензия на использование истекла
        /// </summary>
        Expired = 3,

        /// <summary>
        /// Ключ защиты не обнаружен
        /// </summary>
        KeyNotFound = 4
    }

}
