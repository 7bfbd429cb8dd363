using System;
using System.Collections;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts
{
  /// <summary>
  /// Behaviour side of a contract. It repeats most members of IContract, and also exposes
  /// SubscriptionsManager, PropertySources (direct bindings only, unlike AllPropertySources, which
  /// adds those reached through components) and RemoveContractPropertySource, which IContract does
  /// not declare. IContract has no RemoveContractPropertySource, so code holding only IContract
  /// goes through DeletePropertySource or the Role methods instead. Three signatures differ from
  /// IContract, so mirroring a change between the two is not purely mechanical.
  /// GetContractPropertySource(IPropertyDefinition) returns a single binding, while
  /// IContract.GetContractPropertySources returns every binding that uses the definition, so one
  /// definition can be bound more than once. RecalculateContractPropertySourcesPositions has no
  /// default for exceptInitiator here. The role-contract-property-source Ensure/Get/Remove triple
  /// is not declared here at all.
  /// </summary>
  public interface IContractBehavior
  {
    /// <summary>Выдает менеджера подписок, включая подписку на подписки</summary>
    ISubscriptionsManager SubscriptionsManager { get; }

    /// <summary>
    /// Привязки свойств к контракту
    /// </summary>
    IModelCollection<IContractPropertySource> ContractPropertySources { get; }

    /// <summary>
    /// Реализующие контракт объекты
    /// </summary>
    IModelCollection<IContractRealization> ContractRealization { get; }

    /// <summary>
    /// Источники свойств, привязанные к контракту
    /// </summary>
    IModelCollection<IPropertySource> PropertySources { get; }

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
    /// <returns>Список свойств</returns>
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
    /// Возвращает привязку свойства по определению
    /// </summary>
    /// <param name="propertyDefinition">Определение</param>
    /// <returns>Привязка свойства</returns>
    IContractPropertySource GetContractPropertySource(IPropertyDefinition propertyDefinition);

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
    void RecalculateContractPropertySourcesPositions(IContractPropertySource initiator, bool exceptInitiator);

    /// <summary>
    /// Проверка циклической связанности
    /// </summary>
    /// <param name="propertySource">Создаваемый связанный через линк источник свойства</param>
    void ValidateCyclicLinkedPropertySourceStructure(IPropertySource propertySource);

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
    /// <param name="linkedConceptPropertySource">Привязка свойства концепта, используемая для поиска патча</param>
    /// <returns>Источник свойства</returns>
    IPropertySource GetPropertySource(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource);

    /// <summary>
    /// Метод поиска источника свойства для привязки свойства, привязанного линком
    /// </summary>
    /// <param name="linkDefinitionEnd">Конечная точка линка</param>
    /// <param name="propertyDefinition">Определение свойства, используемое для поиска патча</param>
    /// <returns>Источник свойства</returns>
    IPropertySource GetPropertySource(ILinkDefinitionEnd linkDefinitionEnd, IPropertyDefinition propertyDefinition);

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
    /// метод удаляет привязки свойств в контракте. (используется в ручном режиме)
    /// </summary>
    /// <param name="obj">Объект для которого выполняется удаление привязки</param>
    /// <returns>истина если обработано</returns>
    bool RemoveContractPropertySource(IPropertySource obj);

    /// <summary>
    /// Получить позицию привязки в контракте
    /// </summary>
    /// <param name="contractPropertySource">Привязка, позицию которой ищем</param>
    /// <returns>Индекс привязки</returns>
    int CustomizedPropertySourceIndexOf(IContractPropertySource contractPropertySource);
  }
}
