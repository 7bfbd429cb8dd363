using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Параметры сравнения текстовых параметров - строковых и документов
    /// </summary>
    [Flags]
    public enum TextBasedCompareOptions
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
