#nullable enable
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties
{
    /// <summary>
    /// Определение свойства "
    /// СЕТКА
    /// ".
    /// </summary>
    public partial interface ITablePropertyDefinition : Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContract, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IOwnerScope, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IPropertyOwnerScope
    {
        /// <summary>
        /// Данные данного объекта (для чтения).
        /// </summary>
        new Welletec.Polynom.Wrapper.Properties.ITablePropertyDefinitionData Data { get; }

        /// <summary>
        /// Получает перечень в виде хранимой коллекции объектов "
        /// Колонка
        /// ".
        /// </summary>
        Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyDefinitionColumn> Columns { get; }
        /// <summary>
        /// Получает объект "
        /// Колонка
        /// " для указанного источника свойства.
        /// </summary>
        /// <param name="propertySource">Источник свойства.</param>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyDefinitionColumn GetTablePropertyDefinitionColumn(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.IPropertySource propertySource);
        /// <summary>
        /// Конструирует по указанному источнику свойства объект "
        /// Колонка
        /// ".
        /// </summary>
        /// <param name="obj">Источник свойства.</param>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyDefinitionColumn EnsureRoleTablePropertyDefinitionColumn(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.IPropertySource obj);
        /// <summary>
        /// Получает объект "
        /// Колонка
        /// ", указывающий на указанный источник свойства.
        /// </summary>
        /// <param name="obj">Источник свойства.</param>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyDefinitionColumn GetRoleTablePropertyDefinitionColumn(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.IPropertySource obj);
        /// <summary>
        /// Конструирует значение свойства-сетки для указанного контракта и владельца.
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyValue EnsurePropertyValue(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContract contract, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner propertyOwner);
        /// <summary>
        /// Удаляет значение свойства-сетки для указанного контракта и владельца.
        /// </summary>
        bool RemovePropertyValue(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContract contract, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner propertyOwner);
        /// <summary>
        /// Создаёт вложенные источники свойств контракта.
        /// </summary>
        void CreateNestedContractPropertySources(System.Collections.Generic.IReadOnlyCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContractPropertySource> containingItems, System.Collections.Generic.IReadOnlyCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContractPropertySource> nestedItems);
    }
}
