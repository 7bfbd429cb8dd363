using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing
{
    /// <summary>
    /// Опции формирования статистики при удалении.
    /// </summary>
    [Flags]
    public enum ConceptPropertySourceDeleteStatisticOptions : uint
    {
        /// <summary>
        /// Нет.
        /// </summary>
        None = 0,

        /// <summary>
        /// Владельцы значений свойств.
        /// </summary>
        PropertyValueOwners = 1,

        /// <summary>
        /// Понятия, которые используют данное достоинство понятия.
        /// </summary>
        Concepts = 2,

        /// <summary>
        /// Все.
        /// </summary>
        All = PropertyValueOwners | Concepts,
    }
}
