namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Конец определения условия сравнения
    /// </summary>
    public interface IComparingConditionDefinitionEnd : IApiObject
    {
        /// <summary>
        /// Определение сравнения
        /// </summary>
        IComparingConditionDefinition ComparingConditionDefinition { get; }

        /// <summary>
        /// Коллекция квалификаторов свойства, по которому выполняется сравнение
        /// </summary>
        IApiReadOnlyCollection<IPropertyQualifier> PropertyQualifiers { get; }

        /// <summary>
        /// Определение конца связи
        /// </summary>
        ILinkDefinitionEnd LinkDefinitionEnd { get; }

        /// <summary>
        /// Добавить квалификатор свойства, по которому выполняется сравнение
        /// </summary>
        /// <param name="propertyQualifier">Квалификатор свойства</param>
        /// <returns><see langword="True"/> — квалификатор добавлен, иначе — <see langword="False"/></returns>
        bool AddPropertyQualifier(IPropertyQualifier propertyQualifier);

        /// <summary>
        /// Проверить возможность добавления квалификатора свойства, по которому выполняется сравнение
        /// </summary>
        /// <param name="propertyQualifier">Квалификатор свойства</param>
        /// <returns><see langword="True"/> — квалификатор можно добавить, иначе — <see langword="False"/></returns>
        bool CanAddPropertyQualifier(IPropertyQualifier propertyQualifier);

        /// <summary>
        /// Удалить квалификатор свойства, по которому выполняется сравнение
        /// </summary>
        /// <param name="propertyQualifier">Квалификатор свойства</param>
        /// <returns><see langword="True"/> – квалификатор удален, иначе – <see langword="False"/></returns>
        bool RemovePropertyQualifier(IPropertyQualifier propertyQualifier);
    }
}
