using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    /// <summary>
    /// Представляет мета-информацию об определении существующих типов свойств из метамодели
    /// </summary>
    public interface IPropertyDefinitionMetadata
    {
        /// <summary>
        /// Идентификатор иконки в базе. Эти иконки использовались в старом браузере
        /// </summary>
        int IconCode { get; }
        /// <summary>
        /// Имя определения свойства
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Список операций для сравнения свойств
        /// </summary>
        IList<ComparisonOperation> ComparisonOperations { get; }
        /// <summary>
        /// Список опций сравнение. Список уже описанных опций для сравнения свойств
        /// </summary>
        IList<ComparisonOption> AllComparisonOptions { get; }
        /// <summary>
        /// Тип свойства
        /// </summary>
        PropertyDefinitionType PropertyDefinitionType { get; }
        /// <summary>
        /// Тип для смешанного сравнения. Группа, к которой принадлежит свойства
        /// </summary>
        PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType { get; }
        /// <summary>
        /// Идентификатор метаобъекта
        /// </summary>
        Guid Id { get; }
        /// <summary>
        /// Сравниваем ли свойства определенного типа
        /// </summary>
        bool IsComparable { get; }
        /// <summary>
        /// Проверит на совметимость с другим объектом
        /// </summary>
        bool IsCompatible(IPropertyDefinitionMetadata other);
        /// <summary>
        /// Существование агрегатной операции
        /// </summary>
        /// <param name="options">Производимая операция</param>
        bool IsAggregateOperation(int options);
        /// <summary>
        /// Получение результата агрегатной операции
        /// </summary>
        /// <param name="operation">Операция, выполняющая вычисление агрегатной операции</param>
        /// <param name="allValues">Набор общих значений свойств</param>
        IPropertyValueCommon GetAggregateOperationResult(int operation, IEnumerable<IPropertyValueCommon> allValues);
        /// <summary>
        /// Metadata for comparing this type with other types in its mixed group.
        /// </summary>
        PropertyDefinitionMixedComparisonMeta PropertyDefinitionMixedComparisonMeta { get; }
    }
}
