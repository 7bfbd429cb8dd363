using System;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// Опции для дерева понятий.
    /// </summary>
    [Flags]
    public enum ConceptClassificationTreeOptions
    {
        /// <summary>
        /// None and Default differ: Default asks for descriptions, so the summary on Default
        /// misleads.
        /// </summary>
        None = 0,

        /// <summary>
        /// Получаем имена и описания понятий, а не только имена.
        /// </summary>
        ShowNameAndDescription = 1,

        /// <summary>
        /// Параметры по умолчанию. Получаем только имена понятий. Без описания.
        /// </summary>
        Default = ShowNameAndDescription,
    }
}
