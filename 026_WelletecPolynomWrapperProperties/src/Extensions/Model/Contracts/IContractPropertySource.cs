using System;
using System.Collections;
using System.Collections.Generic;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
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
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts
{
  public interface IContractPropertySource : IPropertyQualifier, ISinglePropertyValueOwner, IPropertyValueOwner,
    IDeleteableWithPreparing, IAbsoluteCodeableApiObject, IAbleToHaveConflict, IPersistentPublisher,
    IInNeedToCompleteCreate, IDeleteable, IFormulaTargetQualifier, ISearchConditionTargetQualifier
  {
    /// <summary>
    /// Возвращает структуру данных, используемую для хранения привязки свойства
    /// </summary>
    new IContractPropertySourceData Data { get; }

    /// <summary>
    /// Хеш кода описывающего доступ
    /// </summary>
    int AbsCodeHash { get; set; }

    /// <summary>
    /// Описание
    /// </summary>
    new string Description { get; }

    /// <summary>
    /// Признак того, что имя привязки было задано вручную
    /// </summary>
    bool IsNameManuallySet { get; set; }

    /// <summary>
    /// Настройки привязки
    /// </summary>
    new ContractPropertySourceOptions Options { get; set; }

    /// <summary>
    /// Коллекция привязанных формул.
    /// </summary>
    IModelCollection<IAppointedFormula> AppointedFormulaData { get; }

    /// <summary>
    /// Менеджер Концепта из которого прописывается описание
    /// </summary>
    IConceptManager ConceptManager { get; set; }

    /// <summary>
    /// Пользовательские привязки свойств контакта.
    /// </summary>
    IModelCollection<IContractPropValue> ContractPropValueData { get; }

    /// <summary>
    /// Источник свойства
    /// </summary>
    IPropertySource PropertySource { get; set; }

    /// <summary>
    /// Получает привязанные формулы.
    /// </summary>
    IModelCollection<IFormulaAppointer> FormulaAppointer { get; }

    /// <summary>
    /// Возвращает список формул.
    /// </summary>
    IModelCollection<IFormula> AllFormulas { get; }

    /// <summary>
    /// Привязывающий / ответственный объект.
    /// </summary>
    IModelCollection<IPropertyOwner> FormulaOwner { get; }

    /// <summary>
    /// Единица измерения для значений привязки
    /// </summary>
    IMeasureUnit InnerMeasureUnit { get; set; }

    /// <summary>
    /// Пользовательские формулы аккумулированной привязки свойства контакта.
    /// </summary>
    IModelCollection<IOwnerFormula> OwnerFormulaData { get; }

    /// <summary>
    /// Объекты-владельцы значений этой привязки
    /// </summary>
    IModelCollection<IPropertyOwner> PropValueOwner { get; }

    /// <summary>
    /// Уникальные значения параметра.
    /// </summary>
    IModelCollection<IUniqueConceptPropertyValue> UniqueValues { get; }

    /// <summary>
    /// Используется ли для данной привязки значение по умолчанию
    /// </summary>
    bool IsDefaultEnabled { get; }

    /// <summary>
    /// Единица измерения для Значения по-умолчанию через источник
    /// Представляет невычислимое значение.
    /// </summary>
    IMeasureUnit DefaultMeasureUnit { get; set; }

    /// <summary>
    /// Значение по-умолчанию через источник
    /// Представляет невычислимое значение.
    ///<remarks>
    ///При присваивании значения в качестве аргумента следует использовать простые сущности,
    ///иначе при попытке получения значения вернется значение типа IObject.
    ///<list type="bullet">
    ///<item>Для сущностей с полем Value используйте EntityName.Value, например ParameterDefinition.Info.Type.</item>
    ///<item>Для сущностей с полем Id используйте EntityName.Id, например ParameterValueDefInfoType.Attribute.Id.</item>
    ///<item>Для сущностей, которые содержат поля Name, IsBuiltIn, Group используйте объекты концепта SDK, например:<br/>
    ///DefaultValue = new ConceptAttribute() { Name = attribute.Name, Group = attribute.Group.Id, IsBuiltIn = attribute.IsBuiltIn };</item>
    ///</list> Если возникнут проблемы при работе со сложными сущностями - обратитесь к разработчику за помощью.
    ///</remarks>
    ///</summary>
    IPropertyValue DefaultPropertyValue { get; }

    /// <summary>
    /// Хранит значения по умолчанию для любого свойства
    /// </summary>
    IDirectProperty DefaultPropertyValueProperty { get; }

    /// <summary>
    /// Используется ли при пустом значении параметра - значения по умолчанию
    /// </summary>
    bool IsDefaultIfEmpty { get; set; }

    /// <summary>
    /// Используется ли для данной привязки свойство isDefaultIfEmpty
    /// </summary>
    bool IsDefaultIfEmptyEnabled { get; }

    /// <summary>
    /// Должен ли отображаться параметр при выборе в справочнике
    /// </summary>
    bool IsDisplayedForSelection { get; set; }

    /// <summary>
    /// Используется ли для данной привязки свойство IsDisplayedForSelection
    /// </summary>
    bool IsDisplayedForSelectionEnabled { get; }

    /// <summary>
    /// Должен ли параметр быть заполнен до применения модели
    /// </summary>
    bool IsSetBeforeApplying { get; set; }

    /// <summary>
    /// Используется ли для данной привязки свойство IsSetBeforeApplying
    /// </summary>
    bool IsSetBeforeApplyingEnabled { get; }

    /// <summary>
    /// Сохранять ли значение параметра между семействами модели
    /// </summary>
    bool IsUsedInModelFamiliesDefault { get; set; }

    /// <summary>
    /// Используется ли для данной привязки свойство IsSaveInModelFamilies
    /// </summary>
    bool IsUsedInModelFamiliesDefaultEnabled { get; }

    /// <summary>
    /// Динамический параметр.
    /// Параметр, при использовании которого в шаблонах или союзах появляется возможность
    /// выбора диапазона значений, а не конкретной устновки.
    /// </summary>
    bool IsDynamic { get; set; }

    /// <summary>
    /// Используется ли для данной привязки свойство IsDynamic
    /// </summary>
    bool IsDynamicEnabled { get; }

    /// <summary>
    /// Уникальность значений параметра
    /// </summary>
    bool IsUnique { get; set; }

    /// <summary>
    /// Используется ли для данной привязки свойство IsUnique
    /// </summary>
    bool IsUniqueEnabled { get; }

    /// <summary>
    /// Индексируемый. Параметр, который используется при наложении доступа к объектам
    /// и при поиске этих объектов в модели
    /// </summary>
    bool IsIndexable { get; set; }

    /// <summary>
    /// Используется ли для данной привязки свойство IsIndexable
    /// </summary>
    bool IsIndexableEnabled { get; }

    /// <summary>
    /// Параметр обладает специальными возможностями, настраиваемыми в классификаторе
    /// </summary>
    bool IsSpecial { get; set; }

    /// <summary>
    /// Используется ли для данной привязки свойство IsSpecial
    /// </summary>
    bool IsSpecialEnabled { get; }

    /// <summary>
    /// Скрытый - не доступен пользователю для редактирования и просмотра (включая чтение).
    /// </summary>
    bool IsHidden { get; set; }

    /// <summary>
    /// Используется ли для данной привязки свойство hidden
    /// </summary>
    bool IsHiddenEnabled { get; }

    /// <summary>
    /// Доступ только для чтения.
    /// </summary>
    bool IsReadOnly { get; set; }

    /// <summary>
    /// Используется ли для данной привязки свойство readOnly
    /// </summary>
    bool IsReadOnlyEnabled { get; }

    /// <summary>
    /// Обязательное.
    /// Обязательный параметр не может быть пустым (отсутствовать).
    /// </summary>
    bool IsMandatory { get; set; }

    /// <summary>
    /// Используется ли для данной привязки свойство mandatory
    /// </summary>
    bool IsMandatoryEnabled { get; }

    /// <summary>
    /// Доступность параметра при формировании отчетов - только при активности флага
    /// </summary>
    bool IsPublic { get; set; }

    /// <summary>
    /// Используется ли для данной привязки свойство IsPublic
    /// </summary>
    bool IsPublicEnabled { get; }

    /// <summary>
    /// Позиция присоединенного свойства в группе. Влияет на порядок отображения при отображении в группе.
    /// </summary>
    int Position { get; set; }

    /// <summary>
    /// Возвращает идентификатор объекта, в котором расположены сохраненные значения
    /// </summary>
    CoreObjectIdentifier UniqueValuesAreaKeyId { get; }

    /// <summary>
    /// Вложенный элемент в вложенных источниках свойств
    /// </summary>
    IModelCollection<INestedContractPropertySourceWrapper> NestedContractPropertySourceWrappers { get; }

    /// <summary>
    /// Вложенный элемент в вложенных источниках свойств
    /// </summary>
    IModelCollection<INestedContractPropertySourceWrapper> NestedContractPropertySourceWrappers_NestedItem { get; }

    /// <summary>
    /// Контейнерный элемент в вложенных источниках свойств
    /// </summary>
    IModelCollection<INestedContractPropertySourceWrapper> NestedContractPropertySourceWrappers_ContainingItem { get; }

    /// <summary>
    /// Привязки-контейнеры.
    /// </summary>
    IModelCollection<IContractPropertySource> ContainingContractPropertySources { get; }

    /// <summary>
    /// Метод автогенерации имени привязки свойства контракта.
    /// </summary>
    void TryRegenerateName();

    /// <summary>
    /// Обновить абсолютный код в директиве для формулы, имя которой построено на проверках имен.
    /// </summary>
    void UpdateAbsoluteCode();

    /// <summary>
    /// Возвращает сгенерированное имя, которое еще не было зафиксировано как имя привязки
    /// </summary>
    string GetAutoGeneratedNamePreview();

    /// <summary>
    /// Устанавливает новое имя привязки вручную
    /// </summary>
    /// <param name="newDisplayName">Новое имя привязки</param>
    void SetDisplayName(string newDisplayName);

    /// <summary>
    /// Создает связь привязки с объектом.
    /// </summary>
    /// <param name="obj">Ассоциируемый объект если есть.</param>
    /// <returns>Связь IObjectContractRealization с пользовательским объектом</returns>
    IOwnerFormula EnsureRoleFormulaOwner(IPropertyOwner obj);

    /// <summary>
    /// Возвращает связь привязки с объектом.
    /// </summary>
    /// <param name="obj">Ассоциируемый объект если есть.</param>
    /// <returns>Связь IObjectContractRealization с пользовательским объектом</returns>
    IOwnerFormula GetRoleFormulaOwner(IPropertyOwner obj);

    /// <summary>
    /// Удаляет связь привязки с объектом.
    /// </summary>
    /// <param name="obj">Ассоциируемый объект если есть.</param>
    /// <returns>Связь IObjectContractRealization с пользовательским объектом</returns>
    bool RemoveRoleFormulaOwner(IPropertyOwner obj);

    /// <summary>
    /// Создает связь привязки с объектом.
    /// </summary>
    /// <param name="obj">Ассоциируемый объект если есть.</param>
    /// <returns>Связь IObjectContractRealization с пользовательским объектом</returns>
    IContractPropValue EnsureRolePropValueOwner(IPropertyOwner obj);

    /// <summary>
    /// Возвращает связь привязки с объектом.
    /// </summary>
    /// <param name="obj">Ассоциируемый объект если есть.</param>
    /// <returns>Связь IObjectContractRealization с пользовательским объектом</returns>
    IContractPropValue GetRolePropValueOwner(IPropertyOwner obj);

    /// <summary>
    /// Удаляет связь привязки с объектом.
    /// </summary>
    /// <param name="obj">Ассоциируемый объект если есть.</param>
    /// <returns>Связь IObjectContractRealization с пользовательским объектом</returns>
    bool RemoveRolePropValueOwner(IPropertyOwner obj);

    /// <summary>
    /// Проставить свойства, отвечающие за работу с таблицами, согласно флагам
    /// </summary>
    /// <remarks>Свойства накладываются в зависимости от заданных флагов и от типов данных параметра.
    /// Если свойство "Значение одно", то свойства IsUnique и IsIndexable переводятся в режим readOnly, либо получают значение false.</remarks>
    void SetAssignedPropValueProperty();

    /// <summary>
    /// Устанавливает указанную настройку
    /// </summary>
    /// <param name="option">Настройка</param>
    /// <param name="value">true - установить флаг, false - убрать флаг</param>
    void SetOption(ContractPropertySourceOptions option, bool value);

    /// <summary>
    /// Устанавливает позицию привязки в контракте
    /// </summary>
    /// <param name="position">Позиция</param>
    void SetPositionDirectly(int position);

    /// <summary>
    /// Создает новое значение параметра с правом изменения маркера неопределенной величины "-" и права на редактирование таблицы  в контракте
    /// </summary>
    /// <param name="signature">Параметр смещения для значения конкретного параметра в таблице.
    /// Учитываются как переменные определения свойства, так и переменные контракта.</param>
    /// <param name="hash">Хэш</param>
    /// <param name="tablePropertyValue">Значение таблицы, к которой привязывается значение</param>
    /// <returns>Созданное значение параметра</returns>
    IUniqueConceptPropertyValue CreateUniqueConceptPropertyValue(Guid signature, int hash, ITablePropertyValue tablePropertyValue);

    /// <summary>
    /// Создает связь привязки свойства контракта с объектом.
    /// </summary>
    /// <param name="obj">Ассоциируемый объект если есть.</param>
    /// <returns>Связь IObjectContractRealization с пользовательским объектом</returns>
    INestedContractPropertySourceWrapper EnsureRoleNestedItem(IContractPropertySource obj);

    /// <summary>
    /// Возвращает связь привязки свойства контракта с объектом.
    /// </summary>
    /// <param name="obj">Ассоциируемый объект если есть.</param>
    /// <returns>Связь IObjectContractRealization с пользовательским объектом</returns>
    INestedContractPropertySourceWrapper GetRoleNestedItem(IContractPropertySource obj);

    /// <summary>
    /// Удаляет связь привязки свойства контракта с объектом.
    /// </summary>
    /// <param name="obj">Ассоциируемый объект если есть.</param>
    /// <returns>Связь IObjectContractRealization с пользовательским объектом</returns>
    bool RemoveRoleNestedItem(IContractPropertySource obj);

    /// <summary>
    /// Создает связь привязки свойства контракта с объектом.
    /// </summary>
    /// <param name="obj">Ассоциируемый объект если есть.</param>
    /// <returns>Связь IObjectContractRealization с пользовательским объектом</returns>
    INestedContractPropertySourceWrapper EnsureRoleContainingItem(IContractPropertySource obj);

    /// <summary>
    /// Возвращает связь привязки свойства контракта с объектом.
    /// </summary>
    /// <param name="obj">Ассоциируемый объект если есть.</param>
    /// <returns>Связь IObjectContractRealization с пользовательским объектом</returns>
    INestedContractPropertySourceWrapper GetRoleContainingItem(IContractPropertySource obj);

    /// <summary>
    /// Удаляет связь привязки свойства контракта с объектом.
    /// </summary>
    /// <param name="obj">Ассоциируемый объект если есть.</param>
    /// <returns>Связь IObjectContractRealization с пользовательским объектом</returns>
    bool RemoveRoleContainingItem(IContractPropertySource obj);

    /// <summary>
    /// Устанавливает значение свойства IsUnique напрямую
    /// </summary>
    /// <param name="value">Значение</param>
    void SetIsUniqueDirectly(bool value);

    /// <summary>
    /// Получить список единиц измерения(ID) для всех ненулевых значений привязки и всех ее владельцев значений
    /// </summary>
    /// <returns>Список единиц измерения</returns>
    System.Collections.Generic.IList<Welletec.Polynom.Common.Subscriptions.IPublisher> GetChangingMeasureUnitProgressPublishers();

    /// <summary>
    /// Установить единицу измерения по-умолчанию:
    /// - привязке
    /// - владельцам значений привязки, если единица измерения не установлена вручную
    /// - ненулевым значениям привязок, если единица измерения не установлена вручную
    /// - значениям свойств владельцев, если единица измерения не установлена вручную     
    /// </summary>    
    void SetDefaultMeasureUnitForAllValues();

    /// <summary>
    /// Получить владельцев значений привязки
    /// </summary>
    /// <param name="options">Опеределяет вид владельца</param>
    /// <returns>Владельцы параметра</returns>
    IEnumerable<IPropertyOwner> GetPropertyValueOwners(ContractPropertySourceProperties options);
  }
}
