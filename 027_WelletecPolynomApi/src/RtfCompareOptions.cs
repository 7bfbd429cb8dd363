using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Параметры сравнения текстовых параметров - документов
    /// </summary>
    [Flags]
    public enum RtfCompareOptions
    {
        /// <summary>
        /// Нет опций сравнения
        /// </summary>
        None = 0,
        /// <summary>
        /// Сравнивать с учетом регистра
        /// </summary>
        CaseSensitive = 1
    }
}
