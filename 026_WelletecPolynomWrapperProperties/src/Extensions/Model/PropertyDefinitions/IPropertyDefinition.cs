using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions
{
    /// <summary>
    /// A property definition is itself an IPropertyQualifier. That is why it can be passed wherever
    /// MakeConditionBy expects a qualifier.
    /// </summary>
    public interface IPropertyDefinition : ICatalogedDefinition, IDefinition, ILocateableApiObject, IAbleToHaveId, IAbleToHaveName, IBaseGroupMember, IPropertyQualifier, IObjectWithCalculatableRight, IAbleToHaveChangeableName
    {
        /// <summary>
        /// The stored data of the definition. The factory's Create methods take a data object of
        /// this kind and build the definition from it.
        /// </summary>
        IPropertyDefinitionData Data { get; }

        /// <summary>
        /// Metadata that describes the definition. It is kept apart from the stored data in Data.
        /// </summary>
        IPropertyDefinitionMetadata Meta { get; }

        /// <summary>
        /// The value type of the definition. The factory has a separate Create method for each
        /// type.
        /// </summary>
        PropertyDefinitionType Type { get; }

        /// <summary>
        /// All values that exist for this definition.
        /// </summary>
        IModelCollection<IPropertyValue> PropValues { get; }

        /// <summary>
        /// Describes which contract property sources this definition can be used with.
        /// </summary>
        ContractPropertySourceOptions AvailableConceptPropertySourceOptions { get; }

        /// <summary>
        /// Owners that hold a value of this definition directly. This is separate from the values
        /// reached through PropValues.
        /// </summary>
        IModelCollection<IPropertyValueOwner> DirectOwner { get; }

        /// <summary>
        /// Родительский контейнер
        /// </summary>
        IPropDefGroup OwnerGroup { get; set; }

        /// <summary>
        /// Lets callers check for values without going through the PropValues collection.
        /// </summary>
        bool HasValues { get; }

        #region in-property-source-things

        /// <summary>
        /// The property sources that include this definition.
        /// </summary>
        IModelCollection<Search.IPropertySource> InPropertySources { get; }

        /// <summary>
        /// Direct value records of this definition. Each one pairs an owner with a value, and the
        /// Ensure, Get and Remove role-owner methods return or act on them.
        /// </summary>
        IModelCollection<IDirectPropValue> DirectPropValueData { get; }

        /// <summary>
        /// Values of this definition that are held through contracts.
        /// </summary>
        IModelCollection<IContractPropValue> ContractPropValues { get; }

        /// <summary>
        /// Contracts that reference this definition. This collection sits next to
        /// ContractPropValues, which holds the values set through those contracts.
        /// </summary>
        IModelCollection<Contracts.IContract> ContractsWhereThisPropertyDefinitionIsUsed { get; }

        #endregion

        /// <summary>
        /// см. IHaveStatistic
        /// </summary>
        System.Collections.Generic.IReadOnlyList<Welletec.Polynom.Wrapper.Common.Extensions.Statistic.IStatisticItem> Statistic { get; }

        /// <summary>
        /// Separates reference-typed definitions from value-typed ones. The type itself is given by
        /// the Type property.
        /// </summary>
        bool IsReferenceType { get; }

        #region methods

        /// <summary>
        /// Binds a value proxy to an existing property value of this definition. The proxy can come
        /// from CreateDefaultPropertyValueProxy or be supplied by the caller.
        /// </summary>
        void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy);

        /// <summary>
        /// Создание объекта PropertyValueProxy по умолчанию
        /// </summary>
        IPropertyValueProxy CreateDefaultPropertyValueProxy();

        /// <summary>
        /// Заглушка для совместимости с рутем
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        IDirectPropValue EnsureRoleDirectOwner(IPropertyValueOwner obj);

        /// <summary>
        /// Lookup counterpart of EnsureRoleDirectOwner. It takes the same owner argument and
        /// returns the same type.
        /// </summary>
        IDirectPropValue GetRoleDirectOwner(IPropertyValueOwner obj);

    #endregion

        /// <summary>
        /// Заглушка для совместимости с рутем
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
    bool RemoveRoleDirectOwner(IPropertyValueOwner obj);

        /// <summary>
        /// Перемещение определения свойства в другую группу свойств определений
        /// </summary>
        /// <param name="destinationOwnerNode">Приниматющая группа свойств определений</param>
        void MoveTo(IPropDefGroup destinationOwnerNode);

        /// <summary>
        /// Определяет, может ли определение свойства быть перемещено в другую группу определений свойств.
        /// </summary>
        /// <param name="destinationDefinitionGroup">Группа определений свойств назначения.</param>
        bool CanMoveTo(Definitions.IDefinitionGroup destinationDefinitionGroup);

        #region query

        /// <summary>
        /// Возвращает запрос по умолчанию, используемый поиском
        /// </summary>
        /// <returns></returns>
        ISearchQuery GetDefaultSearchQuery();

        /// <summary>
        /// The operation and options arguments are plain ints here, and MakeConditionBy takes them
        /// the same way. Callers must pass values that the implementation understands, because the
        /// signature does not restrict them.
        /// </summary>
        ISearchQuery GetQuickSearchQuery(IPropertyValueProxy proxy, int operation, int options);

        #endregion

        /// <summary>
        /// Создание и (или) возвращение значения свойства
        /// </summary>
        /// <param name="property">Владелец свойства</param>
        /// <param name="storageType">Тип хранения</param>
        /// <param name="proxy">Прокси значения свойства</param>
        IPropertyValue EnsurePropValue(IProperty property, CoreObjectStorageType storageType, IPropertyValueProxy proxy);

        /// <summary>
        /// This method takes the proxy first and the storage type second, which is the reverse of
        /// EnsurePropValue. Unlike EnsurePropValue, it takes no IProperty owner.
        /// </summary>
        IPropertyValue MakeValueBy(IPropertyValueProxy proxy, CoreObjectStorageType storageType);

        /// <summary>
        /// Сделать условие 
        /// </summary>
        /// <param name="coreObjectStorageType">Тип хранения значения свойства</param>
        /// <param name="propertyQualifier">групопщик свойств</param>
        /// <param name="operation">Операция</param>
        /// <param name="options">Опции</param>
        /// <param name="propertyValue">Прокси значения свойства</param>
        /// <returns><see cref="Search.ICustomCondition"/></returns>
        Search.ICustomCondition MakeConditionBy(CoreObjectStorageType coreObjectStorageType, IPropertyQualifier propertyQualifier, int operation, int options, IPropertyValueCommon propertyValue);

        #region Instruments

        /// <summary>
        /// Захватить блокировку
        /// </summary>
        void EnterLock();

        /// <summary>
        /// Разблокировать
        /// </summary>
        void ExitLock();

        #endregion
    }
}
