using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Определяет параметры сессии
    /// </summary>
    [Flags]
    public enum SessionOptions
    {
        /// <summary>
        /// Нету дополнительных параметров
        /// </summary>
        None = 0,
        /// <summary>
        /// Монопольный режим работы PConstructor включен,
        /// при попытке одновременного запуск нескольких сессий
        /// в таком режиме будет выдана ошибка.
        /// </summary>
        Exclusive = 1,
        /// <summary>
        /// Разделение лицензий.
        /// </summary>
        SplitLicenses = 2,
        NotUseLastConcurrent = 4,
    }
}
