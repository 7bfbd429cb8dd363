using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

/// <summary>
/// Binds one selection scope to the properties registry, so listing, set operations and membership
/// checks all run against that same scope and registry.
/// </summary>
public class PropertyValueOwnersScopeBehavior : IPropertyValueOwnersScopeBehavior
{
    #region fields

    /// <summary>
    /// The scope this behavior acts on; set operations pass it as the left-hand side.
    /// </summary>
    private readonly IPropertyOwnerScope _scope;

    /// <summary>
    /// Needed both for simplifying the scope and for building any derived scope.
    /// </summary>
    private readonly IPropertiesModelRegistry _registry;

    #endregion

    #region ctor
    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="scope">Область отбора</param>
    /// <param name="registry">Реестр свойств</param>
    public PropertyValueOwnersScopeBehavior(IPropertyOwnerScope scope, IPropertiesModelRegistry registry)
    {
        // Stored as given; every operation below combines this scope with its input rather than
        // copying it.
        _scope = scope;
        // Supplies the object id generator for scope items and membership checks, and is passed
        // into every combined scope.
        _registry = registry;
    }

    #endregion

    #region methods

        /// <summary>
        /// Получить коллекцию объектов владельцев свойств заданного типа по области отбора
        /// </summary>
        /// <typeparam name="T">Тип владельца свойств</typeparam>
        /// <returns></returns>
        public IEnumerable<T> GetEnumerable<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
            => _scope.GetScopeItems<T>(scopeTemporaryCacheInformation)
                     .SelectMany(t => t)
                     .Select(q => q.PropertyOwner)
                     .OfType<T>();

        /// <summary>
        /// Получить всех элементов заданного типа по области отбора
        /// </summary>
        /// <typeparam name="T">Класс элемента области отбора</typeparam>
        /// <returns></returns>
        public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>
            (ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
            => _scope.GetScopeItems<T>(scopeTemporaryCacheInformation)
                     .SelectMany(t => t.Select(q => q.PropertyOwner))
                     .OfType<T>();

        /// <summary>
        /// Получить все элементы области отбора
        /// </summary>
        /// <typeparam name="T">Класс элемента области отбора</typeparam>
        /// <param name="simplify">Признак упрощения области выборки</param>
        /// <returns></returns>
        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify,
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
            => (simplify
                   ? ScopesSimplifier.SimplifyScope<T>(_scope, _registry)
                   : _scope).
                GetScopeItems<T>(scopeTemporaryCacheInformation)
                .SelectMany(t => t);

        /// <summary>
        /// Пересечение с текущей
        /// </summary>
        /// <param name="inputScope">Входная область</param>
        /// <returns></returns>
        public IPropertyOwnerScope Intersect(IPropertyOwnerScope inputScope)
            => IntersectPropertyOwnerScope.CreateIntersectScope(_registry, _scope, inputScope);

        /// <summary>
        /// Исключение из текущей
        /// </summary>
        /// <param name="inputScope">Входная область</param>
        /// <returns></returns>
        public IPropertyOwnerScope Except(IPropertyOwnerScope inputScope)
            => new ExceptPropertyOwnerScope(_registry, _scope, inputScope);

        /// <summary>
        /// Объединение с текущей
        /// </summary>
        /// <param name="inputScope">Входная область</param>
        /// <returns></returns>
        public IPropertyOwnerScope Union(IPropertyOwnerScope inputScope)
            => new UnionPropertyOwnerScope(_registry, _scope, inputScope);

        /// <summary>
        /// Объекты в связи
        /// </summary>
        /// <param name="inputScope">Входная область</param>
        /// <param name="options">Объекты в связи</param>
        /// <returns></returns>
        public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope inputScope, LinkedWithOptions options)
            => new LinkedWithPropertyOwnerScope(_registry, _scope, inputScope, options);

        /// <summary>
        /// Проверка попадания владельца свойств в область отбора
        /// </summary>
        /// <param name="propertyOwner">Владельца свойств</param>
        /// <returns></returns>
        public bool Contains(IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            => DynamicPropertyOwnerScope.StaticContains(_scope, propertyOwner,
                                                        _registry.CommonModelRegistry.ObjectIdGenerator,
                                                        scopeTemporaryCacheInformation);

        /// <summary>
        /// Проход по области отбора
        /// </summary>
        /// <param name="level">Уровень прохода</param>
        public void Traverse(int level)
        {
        }

        /// <summary>
        /// Получить все возможные строки таблиц свойств, которые могут быть назначены с помощью условных обозначений
        /// с текущей областью отбора
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IList<IPropertyOwnerScopeItem>> GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedByConcept(
            IEnumerable<IPropertyOwner> propertyOwners)
            => SelectPropertyOwnerScopeItemsToList(GetTablePropertyRowsForPropertyOwnersAssignedByConcept(propertyOwners));


        /// <summary>
        /// Получить все возможные строки таблиц свойств, которые могут быть назначены напрямую
        /// с текущей областью отбора
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IList<IPropertyOwnerScopeItem>> GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedDirectly(
            IEnumerable<IPropertyOwner> propertyOwners)
            => SelectPropertyOwnerScopeItemsToList(GetTablePropertyRowsForPropertyOwnersAssignedDirectly(propertyOwners));

        /// <summary>
        /// Преобразовать коллекцию владельцев свойств в список буфера области хранения результатов
        /// </summary>
        /// <param name="sourceEnumerable">Перечисляемый источник данных</param>
        /// <returns></returns>
        private IEnumerable<IList<IPropertyOwnerScopeItem>> SelectPropertyOwnerScopeItemsToList(
            IEnumerable<IPropertyOwner> sourceEnumerable)
         => sourceEnumerable
                .Select(row => new PropertyOwnerScopeItem(row, _registry.CommonModelRegistry.ObjectIdGenerator))
                .SplitSequence<IPropertyOwnerScopeItem>(1000);
            

        /// <summary>
        /// Получить все строки таблиц свойств, которые могут быть назначены конвенцией или стандартной ссылкой
        /// </summary>
        /// <param name="propertyOwners">Владельцы свойств</param>
        /// <returns></returns>
        private IEnumerable<ITablePropertyRow> GetTablePropertyRowsForPropertyOwnersAssignedByConcept (
            IEnumerable<IPropertyOwner> propertyOwners)
            => GetTablePropertyRowsCollectionsAssignedByContractForPropertyOwners(propertyOwners);

        /// <summary>
        /// Получить все строки таблиц свойств, которые могут быть назначены напрямую
        /// </summary>
        /// <param name="propertyOwners">Владельцы свойств</param>
        /// <returns></returns>
        private IEnumerable<ITablePropertyRow> GetTablePropertyRowsForPropertyOwnersAssignedDirectly(
            IEnumerable<IPropertyOwner> propertyOwners)
            => GetTablePropertyRowsCollectionsAssignedDirectlyForPropertyOwners(propertyOwners);

        /// <summary>
        /// Получить все строки таблиц свойств, которые могут быть назначены напрямую или через контракт
        /// </summary>
        /// <param name="propertyOwners">Владельцы свойств</param>
        /// <returns></returns>
        public IEnumerable<ITablePropertyRow> GetTablePropertyRowsForPropertyOwners(
            IList<IPropertyOwner> propertyOwners)
         => GetTablePropertyRowsForPropertyOwnersAssignedByConcept(propertyOwners)
                .Union(GetTablePropertyRowsForPropertyOwnersAssignedDirectly(propertyOwners));

        /// <summary>
        /// Wraps the registry's contract-based row lookup; an empty owner collection yields an
        /// empty list for the query.
        /// </summary>
        private IEnumerable<ITablePropertyRow> GetTablePropertyRowsCollectionsAssignedByContractForPropertyOwners(
            IEnumerable<IPropertyOwner> propertyOwners)
        {
            // The owners are materialised once here, so a lazy source is enumerated a single time
            // before the registry query receives it.
            var l = propertyOwners.ToList();
            return _registry.GetTablePropertyRowsAssignedByContractForPropertyOwners(l);
        }

        /// <summary>
        /// Wraps the registry's direct-assignment row lookup, taking the same list form as the
        /// contract path.
        /// </summary>
        private IEnumerable<ITablePropertyRow> GetTablePropertyRowsCollectionsAssignedDirectlyForPropertyOwners(
            IEnumerable<IPropertyOwner> propertyOwners)
        {
            // Same as the concept path: the source is enumerated once into a list before it is
            // handed to the registry.
            var l = propertyOwners.ToList();
            return _registry.GetTablePropertyRowsAssignedDirectlyForPropertyOwners(l);
        }
    #endregion
}
