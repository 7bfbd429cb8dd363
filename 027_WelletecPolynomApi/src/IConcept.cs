using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Описывает понятие классификации
    /// </summary>
    public interface IConcept : IContract, IAbsoluteCodeableApiObject, ILinkScope, IPropertyOwnerScope, IDeleteableApiObject, ICodeableApiObject, IAbleToHaveChangeableName, IAbleToHaveDescription
    {
        /// <summary>
        /// Источники свойств понятия
        /// </summary>
        IApiReadOnlyCollection<IPropertySource> PropertySources { get; }

        /// <summary>
        /// Назначители, которым назначено понятие
        /// </summary>
        IApiReadOnlyCollection<IConceptAppointer> Appointers { get; }

        /// <summary>
        /// Суперпонятие
        /// </summary>
        IConcept SuperConcept { get; }

        /// <summary>
        /// Подпонятия
        /// </summary>
        IApiReadOnlyCollection<IConcept> SubConcepts { get; }

        /// <summary>
        /// Источники свойств понятия классификации
        /// </summary>
        IApiReadOnlyCollection<IConceptPropertySource> ConceptPropertySources { get; }

        /// <summary>
        /// Коллекция статистики
        /// </summary>
        IReadOnlyList<IStatisticItem> Statistic { get; }

        /// <summary>
        /// Все суперпонятия
        /// </summary>
        IApiReadOnlyCollection<IConcept> AllSuperConcepts { get; }

        /// <summary>
        /// Все подпонятия
        /// </summary>
        IApiReadOnlyCollection<IConcept> AllSubConcepts { get; }

        /// <summary>
        /// Получить источник свойства понятия, соответствующий указанному источнику свойства
        /// </summary>
        /// <param name="propertySource">Источник свойства</param>
        /// <returns>Источник свойства понятия</returns>
        IConceptPropertySource GetConceptPropertySource(IPropertySource propertySource);

        /// <summary>
        /// Получить источник свойства понятия для указанного определения свойства
        /// </summary>
        /// <param name="propertyDefinition">Определение свойства</param>
        /// <returns>Источник свойства понятия</returns>
        IConceptPropertySource GetConceptPropertySource(IPropertyDefinition propertyDefinition);

        /// <summary>
        /// Получить источник свойства понятия для указанного составного имени свойства
        /// </summary>
        /// <param name="propDefCode">Составное имя свойства</param>
        /// <returns>Источник свойства понятия</returns>
        IConceptPropertySource GetConceptPropertySource(string propDefCode);

        /// <summary>
        /// Является ли текущее понятие разновидностью указанного
        /// </summary>
        /// <param name="otherConcept">Понятие, с которым производится проверка</param>
        /// <returns>Флаг, указывающий, является ли текущее понятие разновидностью указанного</returns>
        bool IsKindOf(IConcept otherConcept);

        /// <summary>
        /// Получить назначение текущего понятия в указанной группе
        /// </summary>
        /// <param name="group">Группа классификации</param>
        /// <returns>Назначенное понятие</returns>
        IAppointedConcept GetAppointedConcept(IGroup group);

        /// <summary>
        /// Создает подпонятие текущего понятия
        /// </summary>
        /// <param name="name">Имя подпонятия</param>
        /// <param name="code">Код подпонятия</param>
        /// <param name="description">Описание подпонятия</param>
        /// <param name="id">Идентификатор подпонятия</param>
        /// <param name="storageType">Тип размещения на сервере</param>
        /// <returns>Понятие классификации</returns>
        /// <exception cref="WelletecPolynomException">
        /// При указании типа размещения <see cref="ObjectStorageType.Transient"/>, когда текущий объект существует в базе:
        /// <para>- передан идентификатор с типом версии, отличным от <see cref="ObjectVersion.Temp2"/>;</para>
        /// <para>- тип версии идентификатора не <see cref="ObjectVersion.Temp2"/> и установлен флаг <see langword="ReadOnly"/></para>
        /// </exception>
        IConcept CreateSubConcept(string name, string code = null, string description = null, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent);

        /// <summary>
        /// Удалить текущее понятие классификации и его подпонятия
        /// </summary>
        void DeleteWithSubConcepts();
    }
}
