/*
 * Defines the "Table" property type, which is both a contract whose property sources are the
 * table's columns and a scope of the property owners tied to it. A table value arrives as a
 * TablePropertyValueProxy. EnsurePropValue either lets the base class create the value or updates
 * the existing one through AssignPropertyValueProxy. That method copies the column settings,
 * matches rows by id, assigns each cell through its column's property definition and then removes
 * surplus rows. Most contract and scope members delegate to two behavior objects built in the
 * constructor. This class adds its own limits: a column can never be table-typed, and linked
 * property sources are refused.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Resources;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.Exceptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;

/// <summary>
/// Определение свойства типа "Таблица".
/// </summary>
public class TablePropertyDefinition : PropertyDefinition, ITablePropertyDefinition, IContractInner
{
    /// <summary>
    /// Handles the contract side (property sources, realizers, realizations) for this definition.
    /// Every IContract member that is not overridden here delegates to it.
    /// </summary>
    private readonly IContractBehavior _contractBehavior;
    /// <summary>
    /// Handles the scope set operations, enumeration and membership checks for the owners of this
    /// definition's values.
    /// </summary>
    private readonly IPropertyValueOwnersScopeBehavior _propertyValueOwnersScopeBehavior;
    /// <summary>
    /// Cached wrapper member behind the Columns collection. It is held only through a weak
    /// reference and passed by ref to MembersFactory.EnsureStoredCollectionMember. That call builds
    /// it over the ContractPropertySources data under the name "Columns", so Columns lists the same
    /// entries as ContractPropertySources, typed as columns.
    /// </summary>
    private WeakReference<IStoredCollectionMember<ITablePropertyDefinitionColumn>> _columnsMember;

    public TablePropertyDefinition(ITablePropertyDefinitionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
    {
        // Both behaviors receive this instance, and the base constructor has already run when they
        // are created. Every contract and scope member below depends on these two fields being
        // set.
        _contractBehavior = Registry.ContractsPackageRegistry.ModelObjectsFactory.CreateContractBehavior(this);
        _propertyValueOwnersScopeBehavior = Registry.ScopesPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnersScopeBehavior(this);
    }

    /// <summary>
    /// Имя класса данных, хранящих информацию об определениях свойств.
    /// </summary>
    public static new string LocationClassId => nameof(TablePropertyDefinitionData);

    /// <summary>
    /// Информация о runtime-классе данных объекта.
    /// </summary>
    public static IRunTimeClass LocationDataRunTimeClass => TablePropertyDefinitionData.RunTimeClass();

    /// <summary>
    /// Данные определения свойства типа "Таблица".
    /// </summary>
    public new ITablePropertyDefinitionData Data => (ITablePropertyDefinitionData)base.Data;

    /// <summary>
    /// Столбцы таблицы.
    /// </summary>
    public IModelCollection<ITablePropertyDefinitionColumn> Columns => ((IBaseCollectionWrappingMember<ITablePropertyDefinitionColumn>)MembersFactory.EnsureStoredCollectionMember<IContractPropertySourceData, ITablePropertyDefinitionColumn>(ref _columnsMember, ((IContractData)Data).ContractPropertySources, this, "Columns")).Collection;

    /// <inheritdoc />
    public override IPropertyDefinitionMetadata Meta => Metadata ??= Registry.CommonModelRegistry.FullMetaInformation.GetMetadata(PropertyDefinitionType.Table);

    /// <inheritdoc />
    public override IPropertyValueProxy CreateDefaultPropertyValueProxy()
    {
        // Each call returns a new, empty proxy. EnsurePropertyValue uses the same kind of proxy to
        // start an empty table value.
        return new TablePropertyValueProxy(Registry.CommonModelRegistry);
    }

    /// <inheritdoc />
    public override bool IsReferenceType => true;

    /// <inheritdoc />
    public override void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy)
    {
        #region Pre-Actions

        // The casts assume the proxy and the value belong to this table definition. Any other type
        // fails here with InvalidCastException before anything is changed.
        var proxy = (TablePropertyValueProxy)valueProxy;
        var tablePropertyValue = (ITablePropertyValue)propertyValue;

        // A null Columns array leaves the existing column settings untouched, and only rows and
        // cells are updated.
        if (proxy.Columns != null)
        {
            // Column settings are matched by position, so the proxy must carry exactly one entry
            // per existing value column. For example, 3 proxy entries against 4 value columns
            // throws.
            if (proxy.Columns.Length != tablePropertyValue.Columns.Count)
            {
                throw new PropertyException(StringResources.TablePropertyRowException);
            }

            var i = 0;
            // Each entry must be a (formula, measure unit, width, formula-overridden-by-null)
            // tuple, in that item order.
            var columns = proxy.Columns.Cast<Tuple<IFormula, IMeasureUnit, int, bool>>().ToArray();

            // The value's columns are walked in their enumeration order, and entry i is applied to
            // the i-th column.
            foreach (var column in tablePropertyValue.Columns)
            {
                column.Formula = columns[i].Item1;
                column.MeasureUnit = columns[i].Item2;
                column.Width = columns[i].Item3;
                column.IsFormulaOverriddenByNull = columns[i].Item4;

                i++;
            }
        }

        // k is the index of the proxy row. It indexes rowIds, and it also becomes the row's
        // Position.
        var k = 0;
        var rowIds = proxy.RowIds;

        if (rowIds != null)
        {
            // An id of 0 marks a row that has no stored id yet. Such rows are left out of the
            // duplicate check, so any number of zeros is allowed.
            var ids = rowIds.Where(id => id != 0).ToList();
            var idsDistinct = ids.Distinct();

            // For example, ids [5, 0, 5] give [5, 5] against 1 distinct value and throw. Ids [5,
            // 0, 0, 7] give [5, 7] and pass.
            if (ids.Count != idsDistinct.Count())
            {
                throw new PropertyException(StringResources.TablePropertySameIdException);
            }
        }

        #endregion

        // Each proxy row is an array of cell proxies in column order.
        foreach (var row in proxy.Value)
        {
            // -1 is the lookup key when there is no usable id, meaning there are no rowIds or the
            // id is 0.
            var rowId = -1;

            if (rowIds != null)
            {
                var id = rowIds[k];

                if (id != 0)
                {
                    rowId = id;
                }
            }

            // An existing row with a matching ObjectId is reused, so its identity survives the
            // update. When no row has that id, a new row is appended to the value.
            var currentRow = tablePropertyValue.Rows.FirstOrDefault(row => row.ObjectId == rowId) ?? tablePropertyValue.AddRow();

            // Positions are renumbered from 0 in proxy order. This happens for reused rows as well
            // as new ones, so reordering the proxy reorders the table.
            currentRow.Position = k;

            // Each proxy row needs exactly one cell per contract property source (column). For
            // example, a 2-cell row against 3 columns throws. Rows processed before the failing
            // one have already been written.
            if (row.Length != ContractPropertySources.Count)
            {
                throw new PropertyException(StringResources.TablePropertyInvalidDataFormatException);
            }

            var j = 0;

            // Cells are taken by position j in the order of the Columns collection. That
            // collection is built over the same property source data counted above.
            foreach (var column in Columns)
            {
                var cellProxy = (IPropertyValueProxy)row[j];

                // Each cell is stored through the column's own property definition, with this
                // table definition passed along.
                currentRow.AssignPropertyValue(column.GetPropDef(), this, cellProxy);

                j++;
            }

            k++;
        }

        #region Post-Actions

        // The list is a snapshot, so rows deleted below are removed from the list by hand. The
        // live Rows collection is not enumerated again.
        var tableRows = tablePropertyValue.Rows.ToList();
        var tableRowsCount = tableRows.Count;

        // The value now holds at least as many rows as the proxy: rows are reused or added, never
        // removed above. For example, 5 rows and 3 proxy rows give two passes. Each pass deletes
        // the last row of the snapshot.
        for (var i = 0; i < tableRowsCount - proxy.Value.Length; i++)
        {
            var row = tableRows.Last();

            row.Delete();

            tableRows.Remove(row);
        }

        #endregion
    }

    /// <inheritdoc />
    public override IPropertyValue EnsurePropValue(IProperty property, CoreObjectStorageType storageType, IPropertyValueProxy proxy)
    {
        // Reads the owner's current table value, if it has one.
        var propValue = property.Value;

        // Set before either branch, so the property's cache is refreshed whether a new value is
        // created or the existing one is changed.
        property.NeedRefreshCache = true;

        if (propValue == null)
        {
            // With no value yet, the base implementation creates it from the proxy. It is passed
            // null rather than the property.
            return base.EnsurePropValue(null, storageType, proxy);
        }

        // An existing table value is updated in place, keeping reused rows, instead of being
        // replaced.
        AssignPropertyValueProxy(propValue, proxy);

        return propValue;
    }

    #region IPropertyValueOwnersScope

    /// <inheritdoc />
    public bool IsOrdered => false;

    /// <inheritdoc />
    public bool HasExtraData => false;

    /// <inheritdoc />
    public bool FastContains => true;

    /// <inheritdoc />
    public int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where TPropertyOwner : IPropertyOwner
    {
        // Counts are cached per definition identifier and owner type. A repeated call with the
        // same cache object skips the enumeration.
        var identifier = Identifier;

        if (scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(identifier, out var count))
        {
            return count;
        }

        // Counts only the contract realizers that are of type TPropertyOwner. For example, 4
        // realizers of which 3 are table rows give 3 when TPropertyOwner is the row type.
        count = ContractRealizer.OfType<TPropertyOwner>().Count();

        scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(identifier, count);

        return count;
    }

    /// <inheritdoc />
    public IPropertyOwnerScope Intersect(IPropertyOwnerScope inputScope)
    {
        return _propertyValueOwnersScopeBehavior.Intersect(inputScope);
    }

    /// <inheritdoc />
    public IPropertyOwnerScope Except(IPropertyOwnerScope inputScope)
    {
        return _propertyValueOwnersScopeBehavior.Except(inputScope);
    }

    /// <inheritdoc />
    public IPropertyOwnerScope Union(IPropertyOwnerScope inputScope)
    {
        return _propertyValueOwnersScopeBehavior.Union(inputScope);
    }

    /// <inheritdoc />
    public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope inputScope, LinkedWithOptions options)
    {
        return _propertyValueOwnersScopeBehavior.LinkedWith(inputScope, options);
    }

    /// <inheritdoc />
    public IList<IContract> GetScopeContracts()
    {
        // Always an empty list.
        return [];
    }

    /// <inheritdoc />
    public IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
    {
        var typeInfo = new PropertyOwnerType(typeof(T));
        // The set removes repeats. An owner reported twice by the registry appears only once in
        // the result.
        var outScopeItems = new HashSet<IPropertyOwnerScopeItem>();

        // Lists all contract realizers of this definition from the registry, keeps those matching
        // T, and removes duplicates.
        var list = typeInfo.FilterByType(Registry.GetAllContractRealizers(this).Select(t => t.Item)).Where(t => outScopeItems.Add(t)).ToList();

        // Yields at most one batch, and yields nothing when no realizer matches.
        if (list.Count > 0)
        {
            yield return list;
        }
    }

    /// <inheritdoc />
    public IEnumerable<T> GetEnumerable<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
    {
        return _propertyValueOwnersScopeBehavior.GetEnumerable<T>(scopeTemporaryCacheInformation);
    }

    /// <inheritdoc />
    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
    {
        return _propertyValueOwnersScopeBehavior.GetPropertyOwnerScopeItems<T>(simplify, scopeTemporaryCacheInformation);
    }

    /// <inheritdoc />
    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner
    {
        // The overloads without a cache argument each build a fresh
        // ScopeTemporaryCacheInformation, so nothing cached carries over between such calls.
        return GetPropertyOwnerScopeItems<T>(simplify, new ScopeTemporaryCacheInformation());
    }

    /// <inheritdoc />
    public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
    {
        return _propertyValueOwnersScopeBehavior.GetPropertyValueOwnersByScopeItems<T>(scopeTemporaryCacheInformation);
    }

    /// <inheritdoc />
    public IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
    {
        // The result is cached by this definition's identifier in the supplied cache. The first T
        // requested therefore decides the list that later calls with the same cache get back.
        return cache.GetOrCreate(Identifier, () =>
        {
            var identifiers = new List<CoreObjectIdentifier>();

            var typeInfo = new PropertyOwnerType(typeof(T));

            // Only table rows, or an interface type that could cover them, are looked up. Any
            // other T produces an empty list, and that empty list is also cached.
            if (typeInfo.IsTablePropertyRow || typeInfo.IsInterface)
            {
                // Asks the scopes registry for the identifiers of the table rows that belong to
                // this definition.
                identifiers.AddRange(Registry.ScopesPackageRegistry.RequestTablePropertyRowsWithTablePropertyDefinition(this));
            }

            return identifiers;
        });
    }

    /// <inheritdoc />
    public IModelCollection<IPropertyOwner> ContractRealizer => _contractBehavior.ContractRealizer;

    /// <inheritdoc />
    public IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
        foreach (var item in scopeItems)
        {
            // Keeps only items whose owner is a table row and whose row's table value uses this
            // very definition. Items are yielded lazily, in input order.
            if (item.PropertyOwner is ITablePropertyRow tablePropertyRow && Equals(tablePropertyRow.TablePropertyValue.Definition, this))
            {
                yield return item;
            }
        }
    }

    /// <inheritdoc />
    public bool Contains(IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
        // Unlike the collection overload above, membership of a single owner is decided by the
        // scope behavior.
        return _propertyValueOwnersScopeBehavior.Contains(propertyOwner, scopeTemporaryCacheInformation);
    }

    /// <inheritdoc />
    public bool Contains(IPropertyOwner propertyOwner)
    {
        return Contains(propertyOwner, new ScopeTemporaryCacheInformation());
    }

    /// <inheritdoc />
    public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
    {
        return GetEnumerable<T>(new ScopeTemporaryCacheInformation());
    }

    /// <inheritdoc />
    public void Traverse(int level)
    {
        _propertyValueOwnersScopeBehavior.Traverse(level);
    }

    #endregion

    #region IOwnerScope

    /// <summary>
    /// Exposes the same table data object through the scope interface.
    /// </summary>
    IOwnerScopeData IOwnerScope.Data => Data;

    #endregion

    #region IContract

    /// <summary>
    /// Exposes the same table data object through the contract interface.
    /// </summary>
    IContractData IContract.Data => Data;

    /// <inheritdoc />
    public IModelCollection<IContractPropertySource> ContractPropertySources => _contractBehavior.ContractPropertySources;

    /// <inheritdoc />
    public IModelCollection<IContractRealization> ContractRealization => _contractBehavior.ContractRealization;

    /// <inheritdoc />
    public IModelCollection<IPropertySource> AllPropertySources => _contractBehavior.AllPropertySources;

    /// <inheritdoc />
    public IContractRealization EnsureRoleContractRealizer(IPropertyOwner obj)
    {
        return _contractBehavior.EnsureRoleContractRealizer(obj);
    }

    /// <inheritdoc />
    public IContractRealization GetRoleContractRealizer(IPropertyOwner obj)
    {
        return _contractBehavior.GetRoleContractRealizer(obj);
    }

    /// <inheritdoc />
    public bool RemoveRoleContractRealizer(IPropertyOwner obj)
    {
        return _contractBehavior.RemoveRoleContractRealizer(obj);
    }

    /// <inheritdoc />
    public IEnumerable<IContractPropertySource> GetLinkedContractPropertySources()
    {
        return _contractBehavior.GetLinkedContractPropertySources();
    }

    /// <inheritdoc />
    public IList<IContractPropertySource> GetLinkedContractPropertySources(Guid linkDefEndId)
    {
        return _contractBehavior.GetLinkedContractPropertySources(linkDefEndId);
    }

    /// <inheritdoc />
    public IContractPropertySource GetContractPropertySource(string propertyDefinitionCode)
    {
        return _contractBehavior.GetContractPropertySource(propertyDefinitionCode);
    }

    /// <inheritdoc />
    public IContractPropertySource GetContractPropertySource(IPropertySource customizedPropertySource)
    {
        return _contractBehavior.GetContractPropertySource(customizedPropertySource);
    }

    /// <inheritdoc />
    public IEnumerable<IContractPropertySource> GetContractPropertySources(IPropertyDefinition propertyDefinition)
    {
        var contractPropertySource = _contractBehavior.GetContractPropertySource(propertyDefinition);

        // Turns the single lookup result into a sequence of zero or one element.
        return contractPropertySource == null ? [] : new[] { contractPropertySource };
    }

    /// <inheritdoc />
    public IContractPropertySource CustomizedPropertySourceMove(int oldPosition, int newPosition)
    {
        return _contractBehavior.CustomizedPropertySourceMove(oldPosition, newPosition);
    }

    /// <inheritdoc />
    public void RecalculateContractPropertySourcesPositions(IContractPropertySource initiator, bool exceptInitiator)
    {
        _contractBehavior.RecalculateContractPropertySourcesPositions(initiator, exceptInitiator);
    }

    /// <inheritdoc />
    public void ValidateCyclicLinkedPropertySourceStructure(IPropertySource propertySource)
    {
        _contractBehavior.ValidateCyclicLinkedPropertySourceStructure(propertySource);
    }

    /// <inheritdoc />
    public void UpdatePropertySource(IPropertySource propertySource, IPropertyDefinition propertyDefinition)
    {
        // The table-type check runs first, so a rejected definition never reaches the contract
        // behavior.
        CheckPropertyDefinitionToAddPropertySourceIsCorrect(propertyDefinition);
        _contractBehavior.UpdatePropertySource(propertySource, propertyDefinition);
    }

    /// <inheritdoc />
    public void UpdatePropertySource(IPropertySource propertySource, ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource)
    {
        // Linked property sources are not supported for table definitions. This overload always
        // throws.
        throw new CannotCreateLinkedPropertySourceForTablePropertyDefinitionException(StringResources.CannotCreateLinkedPropertySource);
    }

    /// <inheritdoc />
    public void UpdatePropertySource(IPropertySource propertySource, ILinkDefinitionEnd linkDefinitionEnd, IPropertyDefinition propertyDefinition)
    {
        // Always throws for the same reason as the linked overload above.
        throw new CannotCreateLinkedPropertySourceForTablePropertyDefinitionException(StringResources.CannotCreateLinkedPropertySource);
    }

    /// <inheritdoc />
    public IPropertySource GetPropertySource(IPropertyDefinition propertyDefinition)
    {
        return _contractBehavior.GetPropertySource(propertyDefinition);
    }

    /// <inheritdoc />
    public IPropertySource GetPropertySource(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource)
    {
        return _contractBehavior.GetPropertySource(linkDefinitionEnd, linkedConceptPropertySource);
    }

    /// <inheritdoc />
    public IPropertySource GetPropertySource(ILinkDefinitionEnd linkDefinitionEnd, IPropertyDefinition propertyDefinition)
    {
        return _contractBehavior.GetPropertySource(linkDefinitionEnd, propertyDefinition);
    }

    /// <inheritdoc />
    public bool CanCreatePropertySource(IPropertyDefinition propertyDefinition)
    {
        // A table can never be a column of another table. Any other definition is decided by the
        // contract behavior.
        return propertyDefinition is not ITablePropertyDefinition && _contractBehavior.CanCreatePropertySource(propertyDefinition);
    }

    /// <inheritdoc />
    public bool CanCreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource)
    {
        // Linked sources are never creatable here. This matches the throwing CreatePropertySource
        // overloads.
        return false;
    }

    /// <inheritdoc />
    public bool CanCreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IPropertyDefinition propertyDefinition)
    {
        return false;
    }

    /// <inheritdoc />
    public IPropertySource CreatePropertySource(IPropertyDefinition propertyDefinition, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent)
    {
        // Rejects table-typed definitions before the contract behavior creates anything.
        CheckPropertyDefinitionToAddPropertySourceIsCorrect(propertyDefinition);
        return _contractBehavior.CreatePropertySource(propertyDefinition, storageType);
    }

    /// <summary>
    /// Shared by UpdatePropertySource and the CreatePropertySource overloads that take a
    /// definition. It throws when the definition is itself a table definition.
    /// </summary>
    private void CheckPropertyDefinitionToAddPropertySourceIsCorrect(IPropertyDefinition propertyDefinition)
    {
        if (propertyDefinition is ITablePropertyDefinition)
        {
            throw new CannotCreateTablePropertySourceForTablePropertyDefinitionException(StringResources.CannotCreateTablePropertySource);
        }
    }


    /// <inheritdoc />
    public IPropertySource CreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent)
    {
        // Always throws, since linked property sources are not supported here.
        throw new CannotCreateLinkedPropertySourceForTablePropertyDefinitionException(StringResources.CannotCreateLinkedPropertySource);
    }

    /// <inheritdoc />
    public IPropertySource CreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IPropertyDefinition propertyDefinition, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent)
    {
        // Always throws, for the same reason as the overload above.
        throw new CannotCreateLinkedPropertySourceForTablePropertyDefinitionException(StringResources.CannotCreateLinkedPropertySource);
    }

    /// <inheritdoc />
    public bool DeletePropertySource(IPropertySource propertySource)
    {
        return _contractBehavior.DeletePropertySource(propertySource);
    }

    /// <inheritdoc />
    public IPropertySource GetPropertySource(string propertyDefinitionCode)
    {
        return _contractBehavior.GetPropertySource(propertyDefinitionCode);
    }

    /// <inheritdoc />
    public IContractRealization GetContractRealization(IPropertyOwner propertyOwner)
    {
        return _contractBehavior.GetContractRealization(propertyOwner);
    }

    /// <summary>
    /// Получить столбец определения табличного свойства, владельцем ссылки на описание которого является <paramref name="propertySource"/>.
    /// </summary>
    /// <param name="propertySource">Ссылка на описание свойства.</param>
    /// <returns>Столбец определения табличного свойства.</returns>
    public ITablePropertyDefinitionColumn GetTablePropertyDefinitionColumn(IPropertySource propertySource)
    {
        // Only looks the column up and never creates it. It returns null when no column refers to
        // the source.
        return GetRoleTablePropertyDefinitionColumn(propertySource);
    }

    /// <inheritdoc />
    public ITablePropertyDefinitionColumn EnsureRoleTablePropertyDefinitionColumn(IPropertySource obj)
    {
        // Reuses the column whose property source equals obj, so calling it twice with the same
        // source gives the same column. Only when none exists does the registry create one. The
        // cast expects every contract property source of this definition to be a column.
        return (ITablePropertyDefinitionColumn)ContractPropertySources.FirstOrDefault(source => Equals(source.PropertySource, obj))
            ?? Registry.PropertyDefinitionsPackageRegistry.CreateTablePropertyDefinitionColumn(this, obj);
    }

    /// <inheritdoc />
    public ITablePropertyDefinitionColumn GetRoleTablePropertyDefinitionColumn(IPropertySource obj)
    {
        // Same lookup as in EnsureRoleTablePropertyDefinitionColumn, without creating anything.
        // FirstOrDefault gives null when nothing matches.
        return (ITablePropertyDefinitionColumn)ContractPropertySources.FirstOrDefault(source => Equals(source.PropertySource, obj));
    }

    /// <inheritdoc />
    public ITablePropertyValue EnsurePropertyValue(IContract contract, IPropertyOwner propertyOwner)
    {
        // Only the first detected qualifier is used. It is the default value when none is
        // detected.
        var qualifier = Registry.OwnershipPackageRegistry.DetectPropertyQualifiers(contract, this).FirstOrDefault();

        // Gets the owner's property for that qualifier without raising events, and reads its
        // current table value.
        var propValue = (ITablePropertyValue)Registry.OwnershipPackageRegistry.CreateProperty(propertyOwner, qualifier, OwnerPropertyOptions.DefaultNoEvents).Value;

        // With no value yet, one is created by assigning an empty table proxy through the owner.
        return propValue ?? (ITablePropertyValue)propertyOwner.AssignPropertyValue(this, contract, new TablePropertyValueProxy(Registry.CommonModelRegistry));
    }

    /// <inheritdoc />
    public bool RemovePropertyValue(IContract contract, IPropertyOwner propertyOwner)
    {
        var ownershipPackageRegistry = Registry.OwnershipPackageRegistry;
        // Locates the property the same way as EnsurePropertyValue.
        var qualifier = ownershipPackageRegistry.DetectPropertyQualifiers(contract, this).FirstOrDefault();
        var propValue = ownershipPackageRegistry.CreateProperty(propertyOwner, qualifier, OwnerPropertyOptions.DefaultNoEvents).Value;

        if (propValue == null) 
        { 
            // Returns false when there was no value to remove.
            return false; 
        }

        // Clears the value by assigning null through the owner.
        propertyOwner.AssignPropertyValue(this, contract, null);

        return true;
    }

    /// <inheritdoc />
    IContractPropertySource IContract.EnsureRoleContractPropertySource(IPropertySource obj)
    {
        // Routed through the column method, so the contract API also produces table columns.
        return EnsureRoleTablePropertyDefinitionColumn(obj);
    }

    /// <inheritdoc />
    IContractPropertySource IContract.GetRoleContractPropertySource(IPropertySource obj)
    {
        // Routed through the column lookup, so it returns null when no column refers to obj.
        return GetRoleTablePropertyDefinitionColumn(obj);
    }

    /// <inheritdoc />
    public bool RemoveRoleContractPropertySource(IPropertySource obj)
    {
        return _contractBehavior.RemoveContractPropertySource(obj);
    }

    /// <summary>
    /// Создать ссылку на описание свойства.
    /// </summary>
    /// <param name="propertyDefinition">Определение свойства.</param>
    /// <param name="linkDefinitionEnd">The link definition end proxies leading to the source container property definition.</param>
    /// <param name="linkedConceptPropertySource">A link to the property source whose value acts as the reference point for the source.</param>
    /// <param name="storageType">Метод сохранения.</param>
    /// <returns>Ссылка на описание свойства.</returns>
    /// <exception cref="CannotCreateLinkedPropertySourceForTablePropertyDefinitionException" />
    public IPropertySource CreatePropertySource(IPropertyDefinition propertyDefinition, ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource, CoreObjectStorageType storageType)
    {
        // Rejects a call as soon as either link argument is set, even when the definition itself
        // would be allowed.
        if ((linkDefinitionEnd is not null) || (linkedConceptPropertySource is not null))
        {
            throw new CannotCreateLinkedPropertySourceForTablePropertyDefinitionException(StringResources.CannotCreateLinkedPropertySource);
        }

        // The same table-type check and delegation as in the two-argument CreatePropertySource.
        CheckPropertyDefinitionToAddPropertySourceIsCorrect(propertyDefinition);
        return _contractBehavior.CreatePropertySource(propertyDefinition, storageType);
    }

    /// <inheritdoc />
    public void CreateContractPropertySources(IEnumerable<IPropertySource> propertySources)
    {
        foreach (var propertySource in propertySources)
        {
            // The column has to exist before its index can be looked up. An existing column is
            // reused, not duplicated.
            var source = EnsureRoleTablePropertyDefinitionColumn(propertySource);

            // Each column's position is set straight from its current index among the customized
            // property sources.
            source.SetPositionDirectly(CustomizedPropertySourceIndexOf(source));
        }
    }

    /// <inheritdoc />
    public int CustomizedPropertySourceIndexOf(IContractPropertySource contractPropertySource)
    {
        return _contractBehavior.CustomizedPropertySourceIndexOf(contractPropertySource);
    }

    /// <inheritdoc />
    public void DeleteContractPropertySources(IEnumerable<IPropertySource> propertySources)
    {
        foreach (var propertySource in propertySources)
        {
            // Each source is removed on its own. The result of each removal is not checked, so a
            // source that has no column is simply skipped.
            RemoveRoleContractPropertySource(propertySource);
        }
    }

    /// <inheritdoc />
    public void OnPropertySourceDeleting()
    {
    }

    /// <inheritdoc />
    public void CreateNestedContractPropertySources(IReadOnlyCollection<IContractPropertySource> containingItems, IReadOnlyCollection<IContractPropertySource> nestedItems)
    {
        // Links every nested item to every containing item. For example, 2 containing and 3 nested
        // items give 6 EnsureRoleContainingItem calls.
        foreach (var containingItem in containingItems)
        {
            foreach (var nestedItem in nestedItems)
            {
                nestedItem.EnsureRoleContainingItem(containingItem);
            }
        }
    }

    #endregion
}
