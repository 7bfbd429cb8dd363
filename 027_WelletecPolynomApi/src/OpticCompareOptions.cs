using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Параметры сравнения параметров "Оптические свойства"
    /// </summary>
    [Flags]
    public enum OpticCompareOptions
    {
        /// <summary>
        /// Опции сравнения отсутствуют
        /// </summary>
        None = 0,
        /// <summary>
        /// Игнорировать рассеянное отражение
        /// </summary>
        IgnoreAmbient = 1,
        /// <summary>
        /// Игнорировать диффузное отражение
        /// </summary>
        IgnoreDiffuse = 2,
        /// <summary>
        /// Игнорировать зеркальное отражение
        /// </summary>
        IgnoreSpecular = 4,
        /// <summary>
        /// Игнорировать степень зеркального отражения
        /// </summary>
        IgnoreShininess = 8,
        /// <summary>
        /// Игнорировать прозрачность
        /// </summary>
        IgnoreTransparency = 0x10,
        /// <summary>
        /// Игнорировать интенсивность излучения
        /// </summary>
        IgnoreEmission = 0x20
    }
}
