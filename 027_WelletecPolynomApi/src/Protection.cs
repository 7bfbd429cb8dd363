namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Защита данных
    /// </summary>
    public enum Protection : byte
    {
        /// <summary>
        /// Неопределенное
        /// </summary>
        None,
        /// <summary>
        /// Болты, шпильки и винты DIN EN ISO
        /// </summary>
        Fasteners,
        /// <summary>
        /// Детали
        /// </summary>
        Details,
        /// <summary>
        /// Электрика
        /// </summary>
        Electrics,
        /// <summary>
        /// Проекционные материалы
        /// </summary>
        Materials,
        /// <summary>
        /// Технологическая защита
        /// </summary>
        Technological,
        /// <summary>
        /// Библиотека разработчика
        /// </summary>
        Developer
    }
}
