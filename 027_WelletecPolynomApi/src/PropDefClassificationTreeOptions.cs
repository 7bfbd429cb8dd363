using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Параметры для фильтрации определений и классов при построении дерева определений и классов значений свойств
    /// </summary>
    [Flags]
    public enum PropDefClassificationTreeOptions
    {
        /// <summary>
        /// Не отображать определения и классы табличного значения
        /// </summary>
        None = 0,
        /// <summary>
        /// Отображать определения и классы табличных значений
        /// </summary>
        ShowTablePropertyDefinitionColumns = 1,
        /// <summary>
        /// По умолчанию не отображать определения и классы табличных значений
        /// </summary>
        Default = None
    }
}
