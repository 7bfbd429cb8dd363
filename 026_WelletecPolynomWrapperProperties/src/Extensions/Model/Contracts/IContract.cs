using System;
using System.Collections;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts
{
  public interface IContract : IDefinition, IOwnerScope
  {
    /// <summary>
    /// Возвращает или задает данные.
    /// </summary>
    new IContractData Data { get; }

    /// <summary>
    /// Привязки свойств к контракту
    /// </summary>
    IModelCollection<IContractPropertySource> ContractPropertySources { get; }

    /// <summary>
    /// Реализующие контракт объекты
    /// </summary>
    IModelCollection<IContractRealization> ContractRealization { get; }

    /// <summary>
    /// Источники свойств, привязанные к контракту напрямую и через компоненты
    /// </summary>
    IModelCollection<IPropertySource> AllPropertySources { get; }

    /// <summary>
    /// Объекты, выполняющие контракт.
    /// </summary>
    IModelCollection<IPropertyOwner> ContractRealizer { get; }

    /// <summary>
    /// Создает связь контракта с объектом.
    /// </summary>
    /// <param name="obj">Ассоциируемый объект если есть.</param>
    /// <returns>Связь IObjectContractRealization с пользовательским объектом</returns>
    IContractRealization EnsureRoleContractRealizer(IPropertyOwner obj);

    /// <summary>
    /// Возвращает связь контракта с объектом.
    /// </summary>
    /// <param name="obj">Ассоциируемый объект если есть.</param>
    /// <returns>Связь IObjectContractRealization с пользовательским объектом</returns>
    IContractRealization GetRoleContractRealizer(IPropertyOwner obj);

    /// <summary>
    /// Удаляет связь контракта с объектом.
    /// </summary>
    /// <param name="obj">Ассоциируемый объект если есть.</param>
    /// <returns>Связь IObjectContractRealization с пользовательским объектом</returns>
    bool RemoveRoleContractRealizer(IPropertyOwner obj);

    /// <summary>
    /// Вернуть все использования привязанных через связи свойств.
    /// </summary>
    /// <returns></returns>
    IEnumerable<IContractPropertySource> GetLinkedContractPropertySources();

    /// <summary>
    /// Возвращает список привязанных свойств по конечной точке связи
    /// </summary>
    /// <returns>Список свойств</returns>
    IList<IContractPropertySource> GetLinkedContractPropertySources(Guid linkDefEndId);

    /// <summary>
    /// Возвращает привязку свойства по коду определения
    /// </summary>
    /// <param name="propertyDefinitionCode">Код определения свойства</param>
    /// <returns>Привязка свойства</returns>
    IContractPropertySource GetContractPropertySource(string propertyDefinitionCode);

    /// <summary>
    /// Возвращает привязку свойства по источнику
    /// </summary>
    /// <param name="customizedPropertySource">Источник свойства</param>
    /// <returns>Привязка свойства</returns>
    IContractPropertySource GetContractPropertySource(IPropertySource customizedPropertySource);

    /// <summary>
    /// Получить контрактные источники с определением данного свойства
    /// </summary>
    /// <param name="propertyDefinition">Определение свойства - параметр получения</param>
    /// <returns>Найденные контрактные источники</returns>
    IEnumerable<IContractPropertySource> GetContractPropertySources(IPropertyDefinition propertyDefinition);

    /// <summary>
    /// Подвинуть контрактный источник в привязках
    /// </summary>
    /// <param name="oldPosition">Индекс перемещаемого источника</param>
    /// <param name="newPosition">Индекс, куда перемещаемый источник помещается</param>
    /// <returns>Перемещаемый источник</returns>
    IContractPropertySource CustomizedPropertySourceMove(int oldPosition, int newPosition);

    /// <summary>
    /// Рассчитать позиции привязок после создания/удаления привязки.
    /// </summary>
    /// <param name="initiator">Инициатор создания/удаления привязки</param>
    /// <param name="exceptInitiator">Да, если не учитываем инициатор</param>
    void RecalculateContractPropertySourcesPositions(IContractPropertySource initiator, bool exceptInitiator = false);

    /// <summary>
    /// Проверка циклической связанности
    /// </summary>
    /// <param name="propertySource">Создаваемый связанный через линк источник свойства</param>
    void ValidateCyclicLinkedPropertySourceStructure(IPropertySource propertySource);

    /// <summary>
    /// Создать роль контрактного владельца прав доступа источником
    /// </summary>
    /// <param name="obj">Объект, назначаемый источником</param>
    /// <returns>-</returns>
    IContractPropertySource EnsureRoleContractPropertySource(IPropertySource obj);

    /// <summary>
    /// Получить роль контрактного владельца прав доступа источником
    /// </summary>
    /// <param name="obj">Объект, назначаемый источником</param>
    /// <returns>-</returns>
    IContractPropertySource GetRoleContractPropertySource(IPropertySource obj);

    /// <summary>
    /// Удалить роль контрактного владельца прав доступа источником
    /// </summary>
    /// <param name="obj">Объект, назначаемый источником</param>
    /// <returns>Истина, если роль удалена, ложь, если такой роли не было назначено</returns>
    bool RemoveRoleContractPropertySource(IPropertySource obj);

    /// <summary>
    /// Обновить привязку свойства
    /// </summary>
    /// <param name="propertySource">Обновляемый источник свойства</param>
    /// <param name="propertyDefinition">Определение свойства, необходимое для обновления. Не должно быть null</param>
    void UpdatePropertySource(IPropertySource propertySource, IPropertyDefinition propertyDefinition);

    /// <summary>
    /// Обновить привязку свойства
    /// </summary>
    /// <param name="propertySource">Обновляемый источник свойства</param>
    /// <param name="linkDefinitionEnd">Конечная точка линка, необходимая для обновления</param>
    /// <param name="linkedConceptPropertySource">Привязка свойства концепта по линку, необходимая для обновления. Не должно быть null</param>
    void UpdatePropertySource(IPropertySource propertySource, ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource);

    /// <summary>
    /// Обновить привязку свойства
    /// </summary>
    /// <param name="propertySource">Обновляемый источник свойства</param>
    /// <param name="linkDefinitionEnd">Конечная точка линка, необходимая для обновления</param>
    /// <param name="propertyDefinition">Определение свойства, необходимое для обновления. Не должно быть null</param>
    void UpdatePropertySource(IPropertySource propertySource, ILinkDefinitionEnd linkDefinitionEnd, IPropertyDefinition propertyDefinition);

    /// <summary>
    /// Метод поиска источника свойства для привязки свойства
    /// </summary>
    /// <param name="propertyDefinition">Определение свойства, используемое для поиска патча</param>
    /// <returns>Источник свойства</returns>
    IPropertySource GetPropertySource(IPropertyDefinition propertyDefinition);

    /// <summary>
    /// Метод поиска источника свойства для привязки свойства, привязанного линком
    /// </summary>
    /// <param name="linkDefinitionEnd">Конечная точка линка</param>
    /// <param name="propertyDefinition">Определение свойства, используемое для поиска патча</param>
    /// <returns>Источник свойства</returns>
    IPropertySource GetPropertySource(ILinkDefinitionEnd linkDefinitionEnd, IPropertyDefinition propertyDefinition);

    /// <summary>
    /// Метод поиска источника свойства для привязки свойства, привязанного линком
    /// </summary>
    /// <param name="linkDefinitionEnd">Конечная точка линка</param>
    /// <param name="linkedConceptPropertySource">Привязка свойства концепта, используемое для поиска патча</param>
    /// <returns>Источник свойства</returns>
    IPropertySource GetPropertySource(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource);

    /// <summary>
    /// Метод, который проверяет, можно ли создать источник свойства для привязки свойства
    /// </summary>
    /// <param name="propertyDefinition">Определение свойства для создания источника свойства</param>
    bool CanCreatePropertySource(IPropertyDefinition propertyDefinition);

    /// <summary>
    /// Метод, который проверяет, можно ли создать источник свойства для привязки свойства
    /// </summary>
    /// <param name="linkDefinitionEnd">Конечная точка линка, необходимая для обновления</param>
    /// <param name="linkedConceptPropertySource">Привязка свойства концепта, необходимое для обновления. Не должно быть null</param>
    bool CanCreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource);

    /// <summary>
    /// Метод, который проверяет, можно ли создать источник свойства для привязки свойства
    /// </summary>
    /// <param name="linkDefinitionEnd">Конечная точка линка, необходимая для обновления</param>
    /// <param name="propertyDefinition">Определение свойства, необходимое для обновления. Не должно быть null</param>
    bool CanCreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IPropertyDefinition propertyDefinition);

    /// <summary>
    /// Метод создания нового экземпляра объекта-владельца источника свойства по определению свойства
    /// </summary>
    /// <param name="propertyDefinition">Определение свойства</param>
    /// <param name="storageType">Тип хранения владельца источника свойства</param>
    /// <returns>Новый экземпляр объекта-владельца источника свойства</returns>
    IPropertySource CreatePropertySource(IPropertyDefinition propertyDefinition,
      CoreObjectStorageType storageType = default);

    /// <summary>
    /// Метод создания нового экземпляра объекта-владельца источника свойства по конечной точке линка
    /// </summary>
    /// <param name="linkDefinitionEnd">Конечная точка линка</param>
    /// <param name="linkedConceptPropertySource">Привязка свойства концепта по линку, необходимая для обновления. Не должно быть null</param>
    /// <param name="storageType">Тип хранения владельца источника свойства</param>
    /// <returns>Новый экземпляр объекта-владельца источника свойства</returns>
    IPropertySource CreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource,
      CoreObjectStorageType storageType = default);

    /// <summary>
    /// Метод создания нового экземпляра объекта-владельца источника свойства по конечной точке линка
    /// </summary>
    /// <param name="linkDefinitionEnd">Конечная точка линка</param>
    /// <param name="propertyDefinition">Определение свойства, необходимое для обновления. Не должно быть null</param>
    /// <param name="storageType">Тип хранения владельца источника свойства</param>
    /// <returns>Новый экземпляр объекта-владельца источника свойства</returns>
    IPropertySource CreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IPropertyDefinition propertyDefinition,
      CoreObjectStorageType storageType = default);

    /// <summary>
    /// Метод создания нового экземпляра объекта-владельца источника свойства по определению свойства и возможной конечной точке линка
    /// </summary>
    /// <param name="propertyDefinition">Определение свойства</param>
    /// <param name="linkDefinitionEnd">Конечная точка линка</param>
    /// <param name="linkedConceptPropertySource">Привязка свойства концепта по линку, необходимая для обновления. Не должно быть null</param>
    /// <param name="storageType">Тип хранения владельца источника свойства</param>
    /// <returns>Новый экземпляр объекта-владельца источника свойства</returns>
    IPropertySource CreatePropertySource(IPropertyDefinition propertyDefinition, ILinkDefinitionEnd linkDefinitionEnd,
      IConceptPropertySource linkedConceptPropertySource,
      CoreObjectStorageType storageType);

    /// <summary>
    /// Метод удаления источника свойства и всех привязок, связанных с данным источником свойства
    /// </summary>
    /// <param name="propertySource">Удаляемый источник свойства</param>
    /// <returns>true, если удалось полностью реализовать удаление</returns>
    bool DeletePropertySource(IPropertySource propertySource);

    /// <summary>
    /// Получить источник свойства по коду определения свойства
    /// </summary>
    /// <param name="propertyDefinitionCode">Код определение свойства</param>
    IPropertySource GetPropertySource(string propertyDefinitionCode);

    /// <summary>
    /// Возвращает реализацию контракта
    /// </summary>
    IContractRealization GetContractRealization(IPropertyOwner propertyOwner);

    /// <summary>
    /// Получить позицию привязки в контракте
    /// </summary>
    /// <param name="contractPropertySource">Привязка, позицию которой ищем</param>
    /// <returns>Индекс привязки</returns>
    int CustomizedPropertySourceIndexOf(IContractPropertySource contractPropertySource);
  }
}
