/*
 * Represents a table-valued property: it wraps ITablePropertyValueData and exposes its rows, its
 * value columns and a computed grid of cell values, and it also acts as a formula appointer and as
 * an object with access rights. Most collections come from the members factory, which caches each
 * member in a field passed by ref. Columns are rebuilt when the definition's columns publish, and
 * Value is rebuilt when the rows or their owner properties publish. Serialization goes through
 * ToProxy, which pairs the GetFullValue grid with per-column settings and an optional row-id list.
 * CalculateRight re-arms a subscriber on each call, and that subscriber's events reset the right
 * cached on the data object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Table;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties
{
    public class TablePropertyValue
        : PropertyValue, ITablePropertyValue
    {
        /// <summary>
        /// Source of the model-object factories and of the batch role fetching used in DeriveValue.
        /// </summary>
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// Built in the constructor around this instance; AddAppointedFormula and
        /// CanAddAppointedFormula only forward to it.
        /// </summary>
        private readonly IFormulaAppointerBehavior _formulaAppointerBehavior;

        /// <summary>
        /// The stored and calculated collection members sit behind weak references and are passed
        /// by ref to the members factory on each access.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IAppointedFormula>> _appointedFormulasMember;
        private WeakReference<IStoredCollectionMember<IFormulaTargetQualifier>> _formulaTargetQualifierMember;
        private WeakReference<ICalculatedCollectionMember<ITablePropertyValueColumn>> _columnsMember;
        /// <summary>
        /// Holds a strong reference, created on the first read of Owner and reused afterwards.
        /// </summary>
        private ICalculatedMember<IPropertyOwner> _ownerMember;
        private WeakReference<IStoredCollectionMember<ITablePropertyRow>> _rowsMember;
        /// <summary>
        /// Created on the first read of Value and reused afterwards, like _ownerMember.
        /// </summary>
        private ICalculatedMember<IAbstractValue[][]> _valueMember;
        /// <summary>
        /// Created once by ResubscribeForRightMustBeChanged; its publisher list is replaced on each
        /// CalculateRight call.
        /// </summary>
        private MemberEventHandler _subscriber;

        public TablePropertyValue(ITablePropertyValueData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
            _registry = registry;
            _formulaAppointerBehavior = _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateFormulaAppointerBehavior(this);
        }

        /// <summary>
        /// The cast relies on the constructor having passed an ITablePropertyValueData to the base
        /// class.
        /// </summary>
        public new ITablePropertyValueData Data => (ITablePropertyValueData)base.Data;

        public new ITablePropertyDefinition Definition => (ITablePropertyDefinition)base.Definition;


        /// <summary>
        /// Equals AppointedFormulas, because this appointer has no sub-appointers whose formulas
        /// could be added.
        /// </summary>
        public IModelCollection<IAppointedFormula> AllAppointedFormulas => AppointedFormulas;

        public IModelCollection<IAppointedFormula> AppointedFormulas => 
            MembersFactory.EnsureStoredCollectionMember<IAppointedFormulaData, IAppointedFormula>(ref _appointedFormulasMember, ((IFormulaAppointerData)Data).AppointedFormulaData, this, nameof(AppointedFormulas)).Collection;

        public IModelCollection<IFormulaTargetQualifier> FormulaTargetQualifier => 
            MembersFactory.EnsureStoredCollectionMember<IFormulaTargetQualifierData, IFormulaTargetQualifier>(ref _formulaTargetQualifierMember, ((IFormulaAppointerData)Data).FormulaTargetQualifier, this, nameof(FormulaTargetQualifier)).Collection;

        /// <summary>
        /// A table value has no child appointers and no parent appointer, so the next property is
        /// null.
        /// </summary>
        public IModelCollection<IFormulaAppointer> SubFormulaAppointers => GetEmptyCollection<IFormulaAppointer>();

        public IFormulaAppointer SuperFormulaAppointer => null;

        /// <summary>
        /// The rows are the owners that formulas are appointed to; they are copied into a new list,
        /// so later row changes do not alter the returned collection.
        /// </summary>
        public IReadOnlyCollection<IPropertyOwner> GetFormulaAppointedOwners()
        {
            return new List<IPropertyOwner>(this.Rows);
        }

        public IAppointedFormula EnsureRoleFormulaTargetQualifier(IFormulaTargetQualifier obj)
        {
            // A null qualifier passes null on to the data layer; the data object it returns is
            // wrapped by the formulas factory.
            return _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateAppointedFormula(((IFormulaAppointerData)Data).EnsureRoleFormulaTargetQualifier(obj?.Data));
        }

        public IAppointedFormula GetRoleFormulaTargetQualifier(IFormulaTargetQualifier obj)
        {
            return _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateAppointedFormula(((IFormulaAppointerData)Data).GetRoleFormulaTargetQualifier(obj?.Data));
        }

        public bool RemoveRoleFormulaTargetQualifier(IFormulaTargetQualifier obj)
        {
            return ((IFormulaAppointerData)Data).RemoveRoleFormulaTargetQualifier(obj?.Data);
        }

        public IAppointedFormula AddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula)
        {
            return _formulaAppointerBehavior.AddAppointedFormula(formulaTargetQualifier, formula);
        }

        public bool CanAddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula)
        {
            return _formulaAppointerBehavior.CanAddAppointedFormula(formulaTargetQualifier, formula);
        }

        public void OnAppointedFormulaChanged(IAppointedFormula appointedFormula)
        {
        }

        // Table
        public IModelCollection<ITablePropertyValueColumn> Columns => MembersFactory.EnsureCalculatedCollectionMember(ref _columnsMember, this, DeriveColumns, SubscribeColumns, nameof(Columns)).Collection;

        /// <summary>
        /// Captures the ObjectId of each row at the moment of the call, in the current row order.
        /// </summary>
        public IReadOnlyList<int> RowIds => Rows.Select(row => row.ObjectId).ToArray();

        /// <summary>
        /// Yields one value column per definition column, in definition order, and creates new
        /// wrappers each time the member re-derives.
        /// </summary>
        private IEnumerable<ITablePropertyValueColumn> DeriveColumns()
        {
            return Definition.Columns.Select(column => _registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateTablePropertyValueColumn(this, column));
        }

        private IList<IPublisher> SubscribeColumns()
        {
            // Only the definition's column collection is watched, so adding or removing rows does
            // not rebuild Columns.
            return new IPublisher[] {Definition.Columns};
        }

        public ITablePropertyRow AddRow()
        {
            // Row creation is handed to the property-definitions registry, with this table passed
            // in.
            return _registry.PropertyDefinitionsPackageRegistry.CreateTablePropertyRow(this);
        }

        /// <summary>
        /// Taken from the first contract property value only; it is null when there are none.
        /// </summary>
        private IContractPropertySource ContractPropertySource => ContractPropValues.FirstOrDefault()?.ContractPropertySource;

        // Table
        public IPropertyOwner Owner
        {
            get
            {
                // The calculated member is built on first access with DeriveOwner as its source
                // and SubscribeOwner as its triggers.
                if (_ownerMember == null)
                {
                    _ownerMember = _registry.CommonModelRegistry.MembersFactory.CreateCalculatedMember(this, DeriveOwner, nameof(Owner), SubscribeOwner);
                }

                return _ownerMember.Value;
            }
        }

        /// <summary>
        /// A contract property source is preferred; otherwise the first direct value's PropDef is
        /// used, and the result is null when both collections are empty.
        /// </summary>
        public IPropertyQualifier Qualifier => (IPropertyQualifier)ContractPropValues.FirstOrDefault()?.ContractPropertySource ?? DirectPropValues.FirstOrDefault()?.PropDef;

        public ITablePropertyValueColumnStored GetRoleTablePropertyDefinitionColumn(ITablePropertyDefinitionColumn obj)
        {
            return _registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateTablePropertyValueColumnStored(Data.GetRoleTablePropertyDefinitionColumn(obj?.Data));
        }

        public ITablePropertyValueColumnStored EnsureRoleTablePropertyDefinitionColumn(ITablePropertyDefinitionColumn obj)
        {
            return _registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateTablePropertyValueColumnStored(Data.EnsureRoleTablePropertyDefinitionColumn(obj?.Data));
        }

        public bool RemoveRoleTablePropertyDefinitionColumn(ITablePropertyDefinitionColumn obj)
        {
            return Data.RemoveRoleTablePropertyDefinitionColumn(obj?.Data);
        }

        public void RowsMove(int oldIndex, int newIndex)
        {
            // The indices are those of the data-level row collection, so the move also changes the
            // order seen by Rows, RowIds and Value.
            Data.Rows.Move(oldIndex, newIndex);
        }

        public void OnAssignedPropValueDeleted()
        {
            // When the assigned property value is deleted, this table's own data is deleted with
            // it.
            Data.PrivateDelete();
        }

        // Table
        private IPropertyOwner DeriveOwner()
        {
            // The contract value's owner takes precedence over the direct value's owner, following
            // the same order as Qualifier.
            return (IPropertyOwner)(ContractPropValues.FirstOrDefault()?.PropOwner ?? DirectPropValues.FirstOrDefault()?.DirectOwner);
        }

        // Table
        private IList<IPublisher> SubscribeOwner()
        {
            // Owner is recalculated when either the contract or the direct property-value
            // collection publishes a change.
            return new List<IPublisher>
                       {
                           (IPublisher)ContractPropValues, (IPublisher)DirectPropValues
                       };
        }

        // Table
        /// <summary>
        /// Create copy of the property value
        /// </summary>
        public override IPropertyValue MakeCopy()
        {
            // Unlike ToProxy, which passes the current RowIds, the copy's proxy is built with a
            // null row-id list; the definition then builds a new value with the same StorageType.
            var valueProxy = ToProxyForCopy();

            return ((IPropertyDefinition)Definition).MakeValueBy(valueProxy, StorageType);
        }

        // Table
        /// <summary>
        /// getting type of property value
        /// </summary>
        public override PropertyDefinitionType GetPropertyValueType()
        {
            return PropertyDefinitionType.Table;
        }


        /// <summary>
        /// Backed by Data.Rows; RowsMove and AddRow therefore show up in this collection.
        /// </summary>
        public IModelCollection<ITablePropertyRow> Rows => _registry.CommonModelRegistry.MembersFactory
            .EnsureStoredCollectionMember<ITablePropertyRowData, ITablePropertyRow>(ref _rowsMember, Data.Rows, this, nameof(Rows)).Collection;


        /// <summary>
        /// Exposes the same column wrappers, boxed as objects, for the ITableValue view.
        /// </summary>
        object[] ITableValue.Columns => Columns.OfType<object>().ToArray();

        /// <summary>
        /// Таблица значений.
        /// </summary>
        public IAbstractValue[][] Value => _valueMember == null ? (_valueMember = _registry.CommonModelRegistry.MembersFactory.CreateCalculatedMember(this, DeriveValue, nameof(Value), SubscribeValue)).Value : _valueMember.Value;

        private IAbstractValue[][] DeriveValue()
        {
            // The grid is jagged: each row's array is as long as that row's Properties, so a row
            // with 3 properties and a row with 2 give arrays of length 3 and 2.
            var value = new IAbstractValue[Rows.Count][];

            // The role objects of all rows are fetched in batches before the loop below reads
            // row.Properties and each cell's Value.
            _registry.FetchRoleObjects(Rows, TablePropertyRowData.RoleContractPropertySource, DataObjectLoadType.Ordinary);
            _registry.FetchRoleObjects(Rows, TablePropertyRowData.RoleContractRealizationData, DataObjectLoadType.Children);
            _registry.FetchRoleObjects(Rows, TablePropertyRowData.RoleRealizedContract, DataObjectLoadType.Children);
            _registry.FetchRoleObjects(Rows, TablePropertyRowData.RoleContractPropValueData, DataObjectLoadType.Children);

            // SelectMany is deferred, so the contract property values are enumerated only when the
            // next fetch walks them, after their rows have been loaded.
            var contractPropValues = Rows.SelectMany(row => row.ContractPropValueData);
            _registry.FetchRoleObjects(contractPropValues, ContractPropValueData.RolePropValue, DataObjectLoadType.Children);

            var r = 0;
            foreach (var row in Rows)
            {
                var properties = row.Properties;
                var cellValues = new IAbstractValue[properties.Count];
                value[r] = cellValues;

                var c = 0;
                foreach (var columnProperty in properties)
                {
                    // Each cell is the raw property value cast to IAbstractValue, not a proxy as
                    // in GetFullValue.
                    cellValues[c] = (IAbstractValue)columnProperty.Value;
                    c++;
                }

                r++;
            }

            return value;
        }


        private IAbstractValue[][] GetFullValue()
        {
            // Unlike DeriveValue, this grid is rectangular, Rows.Count by Columns.Count, it holds
            // proxies, and it is rebuilt on every call instead of being cached.
            var value = new IAbstractValue[Rows.Count][];

            var r = 0;
            foreach (var row in Rows)
            {
                var cellValues = new IAbstractValue[Columns.Count];
                value[r] = cellValues;

                var c = 0;
                foreach (var column in Columns)
                {
                    // Cells of unique columns stay null. Example: with 2 rows and 3 columns, where
                    // column 1 is unique, value[0][1] and value[1][1] are null.
                    if (!column.TablePropertyDefinitionColumn.IsUnique)
                    {
                        // A row with no property for this column, or a property whose Value is
                        // null, leaves the cell null.
                        var columnProperty = (IPropertyValue)row.GetProperty(column.TablePropertyDefinitionColumn, false)?.Value;
                        var columnValueProxy = columnProperty?.ToProxy();
                        
                        // Для числовых делаем конфигурированные единицы измерения с правильной точностью
                        if (columnValueProxy is DoublePropertyValueProxy doublePropertyValueProxy)
                        {
                            // Proxies that are not double proxies are stored unchanged.
                            columnValueProxy = DoublePropertyDefinition.CreateProxyFromBasicMeasureUnit(doublePropertyValueProxy, column.MeasureUnit, this.Registry);
                        }

                        cellValues[c] = columnValueProxy;
                    }
                    // The index moves forward even for skipped columns, so each cell stays aligned
                    // with its position in Columns.
                    c++;
                }
                r++;
            }
            return value;
        }

        private IList<IPublisher> SubscribeValue()
        {
            // The Rows collection is watched together with the owner properties of each row
            // present when the subscription is built.
            var publishers = new List<IPublisher> { Rows };
            publishers.AddRange(Rows.Select(tablePropertyRow => tablePropertyRow.GetOwnerProperties(false)));
            return publishers;
        }

        public override PropertyValueProxy ToProxy()
        {
            // The proxy covers every current row.
            return ToProxy(RowIds);
        }

        /// <summary>
        /// Сериализация-десериализация с учётом измерения видимых строк.
        /// </summary>
        public PropertyValueProxy ToProxy(IReadOnlyList<int> rowIds)
        {
            // Each column adds a formula, measure unit, width and formula-overridden-by-null
            // tuple, in the same order as the cell columns of GetFullValue.
            return new TablePropertyValueProxy(GetFullValue(), Registry.CommonModelRegistry, Columns.Select(column => new Tuple<IFormula, IMeasureUnit, int, bool>(column.Formula, column.MeasureUnit, column.Width, column.IsFormulaOverriddenByNull)).Cast<object>().ToArray(), rowIds);
        }

        public PropertyValueProxy ToProxyForCopy()
        {
            return ToProxy(null);
        }

        // Table
        /// <summary>
        /// Отфильтровать значения для определенной операции
        /// </summary>
        /// <param name="operation">Операция для которой нужен фильтр</param>
        /// <param name="options">Дополнительные параметры фильтра</param>
        /// <param name="pattern">Значение с которым сравнить данное значение</param>
        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
        {
            // A table value never matches a filter, whatever the operation, options or pattern.
            return false;
        }

        public static int CompareTo(IPropertyValueCommon propValue, IPropertyValueCommon otherValue)
        {
            // A null or non-table other value makes this value compare greater (1); propValue
            // itself must be an ITableValue, or the cast below throws.
            var otherTableValue = otherValue as ITableValue;
            if (otherTableValue == null)
            {
                return 1;
            }

            return TableValueTools.Compare((ITableValue)propValue, otherTableValue);
        }

        public override int CompareTo(IPropertyValueCommon otherValue)
        {
            return CompareTo(this, otherValue);
        }

        /// <summary>
        /// Сравнить значения реквизитов.
        /// </summary>
        public override bool Equal(IPropertyValueCommon otherValue)
        {
            // A null or non-table other value is never equal.
            var otherTableValue = otherValue as ITableValue;
            return otherTableValue != null && TableValueTools.Equal(this, otherTableValue);
        }

        public override byte[] ToBytes()
        {
            // The byte form is built entirely by TableValueTools from this value.
            return TableValueTools.GetBytes(this);
        }

        public Right? CalculateRight()
        {
            // Subscriptions are refreshed first, so changes to the owner or its security after
            // this call reset the cached right.
            ResubscribeForRightMustBeChanged();

            // The owner's element security, queried for this value's contract property source,
            // comes first, then the owner's data right; with no owner, a Right with both flags
            // true is returned.
            var structureUtsRight = (Owner as ISecuritableElement)?.ElementSecurity?.GetRightForPropertyByContractPropertySource(ContractPropertySource) ??
                                    Owner?.Data?.Right;

            return structureUtsRight ?? new Right(true, true);
        }

        private void ResubscribeForRightMustBeChanged()
        {
            // The subscriber runs at below-normal priority and calls OnRightMustBeUpdated.
            if (_subscriber == null)
            {
                _subscriber = new MemberEventHandler(SubscriptionsManager, new SubscriptionInfo(SubscriptionPriority.BelowNormal), this.OnRightMustBeUpdated);
            }

            // The publisher list is rebuilt on each call, because the owner and its security can
            // change between calls.
            var publishers = new List<IPublisher> {new MemberProxy(this, nameof(Owner), SubscriptionMode.Hard)};

            // With element security, its right-changed publishers for the contract source are
            // watched; otherwise the owner's data object is watched.
            var securityBoundaryStructureUtsRight = (Owner as ISecuritableElement)?.ElementSecurity;
            if (securityBoundaryStructureUtsRight != null)
            {
                publishers.AddRange(securityBoundaryStructureUtsRight.GetRightByContractPropertySourceChangedEventPublishers(ContractPropertySource));
            }
            else if (Owner != null)
            {
                publishers.Add(Owner.Data);
            }

            _subscriber.SetPublishers(publishers);
        }

        private void OnRightMustBeUpdated(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
        {
            // Events from the owner's data that are not RightChangedEvent are ignored; events from
            // any other publisher always reset the right.
            if (Equals(publisher, Owner?.Data) && !(@event is RightChangedEvent))
            {
                return;
            }

            // The previous right is read before the reset, so the notification carries both the
            // old and the recomputed right.
            var previousRight = ((IAccessControlObject)Data).Right;

            ((IAccessControlObject)Data).ResetRight();

            var newRight = ((IAccessControlObject)Data).Right;

            ((IAccessControlObject)Data).NotifyRightChangedEvent(previousRight, newRight);
        }

        /// <summary>
        /// The formula-appointer view of Data is this table's data object.
        /// </summary>
        IFormulaAppointerData IFormulaAppointer.Data => Data;

        public void CompleteCreate()
        {
            // Each definition column that has a default measure unit passes that unit to its
            // matching value column.
            foreach (var tablePropertyDefinitionColumn in Definition.Columns)
            {
                // The cast throws if a definition column is not an IContractPropertySource.
                var appropriateMeasureUnit = ((IContractPropertySource)tablePropertyDefinitionColumn).DefaultMeasureUnit;

                if (appropriateMeasureUnit != null)
                {
                    // First throws if no value column refers to this definition column, for
                    // example when Columns has not caught up with the definition.
                    Columns.First(column => column.TablePropertyDefinitionColumn == tablePropertyDefinitionColumn).MeasureUnit = appropriateMeasureUnit;
                }
            }
        }

        /// <summary>
        /// Reading or writing Id goes straight to the data object.
        /// </summary>
        public Guid Id
        {
            get
            {
                return Data.Id;
            }
            set
            {
                Data.Id = value;
            }
        }
    }
}
