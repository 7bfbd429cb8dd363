using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Параметры сравнения строковых параметров
    /// </summary>
    [Flags]
    public enum StringCompareOptions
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
