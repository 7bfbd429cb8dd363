namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Составное условие
    /// </summary>
    public interface IComplexCondition : ICondition, IPropertyOwnerScope
    {
        /// <summary>
        /// Тип логического объединения дочерних условий
        /// </summary>
        IntersectionType IntersectionType { get; set; }

        /// <summary>
        /// Коллекция дочерних условий
        /// </summary>
        IApiReadOnlyCollection<ICondition> Conditions { get; }

        /// <summary>
        /// Добавить условие
        /// </summary>
        /// <param name="condition">Условие</param>
        void AddCondition(ICondition condition);

        /// <summary>
        /// Удалить условие
        /// </summary>
        /// <param name="condition">Условие</param>
        /// <returns><see langword="True"/> - Условие удалено, <see langword="False"/> — иначе</returns>
        bool RemoveCondition(ICondition condition);

        /// <summary>
        /// Создать простое условие без целевого контента
        /// </summary>
        /// <param name="contract">Содержимое</param>
        /// <param name="definition">Определение свойства</param>
        /// <param name="operation">Операция сравнения</param>
        /// <param name="data">Данные свойства, с которыми надо сравнить</param>
        /// <param name="linkDefinitionEnd">Конец связи</param>
        /// <param name="options">Опции</param>
        /// <param name="id">Идентификатор</param>
        /// <param name="storageType">Тип размещения на сервере</param>
        /// <returns>Простое условие без целевого контента</returns>
        ISimpleCondition CreateSimpleCondition(IContract contract, IPropertyDefinition definition, int operation, IPropertyValueData data, ILinkDefinitionEnd linkDefinitionEnd = null, int options = 0, System.Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Transient);

        /// <summary>
        /// Создать простое условие с целевым контентом
        /// </summary>
        /// <param name="searchConditionTargetQualifier">Квалификатор цели применения условия</param>
        /// <param name="operation">Операция сравнения</param>
        /// <param name="data">Данные свойства, с которыми надо сравнить</param>
        /// <param name="options">Опции</param>
        /// <param name="id">Идентификатор</param>
        /// <param name="storageType">Тип размещения на сервере</param>
        /// <returns>Простое условие с целевым контентом</returns>
        ISimpleCondition CreateSimpleCondition(ISearchConditionTargetQualifier searchConditionTargetQualifier, int operation, IPropertyValueData data, int options = 0, System.Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Transient);
    }
}
