using System;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// Опции для дерева определений свойств.
    /// </summary>
    [Flags]
    public enum PropDefClassificationTreeOptions
    {
        /// <summary>
        /// Default equals None, so table property columns are only returned when asked for.
        /// </summary>
        None = 0,

        /// <summary>
        /// Отдавать колоки определений таблиц свойств.
        /// </summary>
        ShowTablePropertyDefinitionColumns = 1,

        /// <summary>
        /// Параметры по умолчанию, колонки таблично типизированных свойств не просят.
        /// </summary>
        Default = None,
    }
}
