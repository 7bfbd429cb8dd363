using System.Collections.Generic;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Метаинформация операции сравнения
    /// </summary>
    public interface ICompareOperationMetadata
    {
        /// <summary>
        /// Метаинформация определения свойства, по которому применяется сравнение
        /// </summary>
        IPropertyDefinitionMetadata PropertyDefinitionMetadata { get; }

        /// <summary>
        /// Код типа операции
        /// </summary>
        int Operation { get; }

        /// <summary>
        /// Операция сравнения с пустым значением
        /// </summary>
        bool IsNullValue { get; }

        /// <summary>
        /// Отображаемое имя операции
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Метаинформация опций сравнения
        /// </summary>
        IList<ICompareOptionMetadata> CompareOptionsMetadata { get; }
    }
}
