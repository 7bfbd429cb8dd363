using System;
using System.ComponentModel;

namespace Welletec.Polynom.Wrapper.Common
{
    /// <summary>Формат атрибута с типом Double</summary>
    public enum PropValueDoubleFormat:UInt32
    {
        /// <summary>Simple</summary>
        [Description("Простое значение")]
        Simple=0x0,

        /// <summary>Range</summary>
        [Description("Диапазон")]
        Range=0x1,

        /// <summary>Tolerance</summary>
        [Description("Допуск")]
        Tolerance=0x2,

        /// <summary>NumberInRange</summary>
        [Description("Максимум/Минимум")]
        NumberInRange=0x3     
	}
}
