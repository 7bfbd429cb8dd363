using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider
{
    /// <summary>
    /// Опции, задающие правила локации объекта
    /// </summary>
    [Flags]
    public enum LocateWrapperOptions
    {
        /// <summary>
        /// Без опций
        /// </summary>
        None = 0x0,
        /// <summary>
        /// Не бросать исключений
        /// </summary>
        NoException = 0x1,
        /// <summary>
        /// Локировать только базовый объект
        /// </summary>
        BaseObject = 0x2,
        /// <summary>
        /// Не обращать внимания, в какой библиотеки находится объект
        /// </summary>
        NoCheckPartLib = 0x4
    }
}
