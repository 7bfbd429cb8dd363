namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Определение сравнения
    /// </summary>
    public interface IComparingConditionDefinition : IDeleteableApiObject, IAbleToHaveChangeableName, ICodeableApiObject
    {
        /// <summary>
        /// Тип операции
        /// </summary>
        int Operation { get; set; }

        /// <summary>
        /// Опции
        /// </summary>
        int Options { get; set; }

        /// <summary>
        /// Флаг обязательного условия
        /// </summary>
        bool IsMandatory { get; set; }

        /// <summary>
        /// Определение связи
        /// </summary>
        ILinkDefinition LinkDefinition { get; }

        /// <summary>
        /// Источник
        /// </summary>
        IComparingConditionDefinitionEnd Source { get; }

        /// <summary>
        /// Назначение 
        /// </summary>
        IComparingConditionDefinitionEnd Destination { get; }

        /// <summary>
        /// Метаинформация определения сравнения
        /// </summary>
        IComparingConditionDefinitionMetadata Metadata { get; }

        /// <summary>
        /// Текущий тип сравнения свойств
        /// </summary>
        PropertyMixedComparisonType CurrentType { get; }
    }
}
