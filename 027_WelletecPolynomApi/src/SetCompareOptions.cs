using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Параметры сравнения множеств
    /// </summary>
    [Flags]
    public enum SetCompareOptions
    {
        /// <summary>
        /// Нет опций сравнения
        /// </summary>
        None = 0,
        /// <summary>
        /// Сравнивать с учетом регистра
        /// </summary>
        CaseSensitive = 1,
        /// <summary>
        /// Неполное совпадение
        /// </summary>
        PartialEntry = 2
    }
}
