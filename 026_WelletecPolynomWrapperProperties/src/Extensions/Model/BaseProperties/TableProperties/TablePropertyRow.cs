/*
 * Exposes one row of a table property value as a property owner, so that cells can hold property
 * values, contracts and formulas like any other owner. Nearly all owner operations are forwarded
 * to a behavior object that the ownership factory builds for this row. The row-specific logic has
 * five parts. Assignments are limited to the owning table's columns and use each column's unit.
 * Formulas are inherited from the table value and its owner. Position is the row's index in the
 * table and can be set to move it. Rights come from the table value, and the row watches that
 * value's data for right changes.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.Exceptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties
{
    /// <summary>
    /// A single table row that is also a property value owner. Its cells are property values keyed
    /// by the table's column definitions, and its owner, rights and formulas are all reached
    /// through the owning table property value.
    /// </summary>
    public class TablePropertyRow : ModelObject, ITablePropertyRow
    {
        /// <summary>
        /// The delegate that almost every owner member forwards to. It is created in the
        /// constructor with this row as its owner.
        /// </summary>
        private readonly IPropertyValueOwnerBehavior _propertyValueOwnerBehavior;
        /// <summary>
        /// Kept so that TablePropertyValue can reach the property definitions factory on every
        /// access.
        /// </summary>
        private readonly IPropertiesModelRegistry _registry;
        private readonly IMembersFactory _membersFactory;
        /// <summary>
        /// Passed by reference to the members factory in AutoAppointedFormulas, which may set it. A
        /// weak reference lets the calculated member be collected and rebuilt later.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<IAppointedFormula>> _autoAppointedFormulasMember;

        /// <summary>
        /// Created on the first read of PositionMember and reused after that.
        /// </summary>
        private ICalculatedMember<int> _positionMember;
        /// <summary>
        /// Created once on the first CalculateRight call. Later calls only replace its publishers.
        /// </summary>
        private MemberEventHandler _subscriber;

        /// <summary>
        /// The registry is stored first because the next two lines read sub-registries from it. The
        /// behavior is created before _membersFactory is assigned.
        /// </summary>
        public TablePropertyRow(ITablePropertyRowData data, ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            _propertyValueOwnerBehavior = _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnerBehavior(this);
            _membersFactory = _registry.CommonModelRegistry.MembersFactory;
        }

        #region IPropertyValueOwnerBehavior

        /// <summary>
        /// The strongly typed row data, exposed under the custom owner data interface.
        /// </summary>
        ICustomPropertyValueOwnerData IPropertyValueOwner.Data => Data;

        /// <summary>
        /// Forwarded unchanged, like most members in this region. StaticAssign,
        /// GetContractRealization and the RolePropDef members are the exceptions.
        /// </summary>
        public IContractRealization RealizeContract(IContract contract)
        {
            return _propertyValueOwnerBehavior.RealizeContract(contract);
        }

        public bool CanRealizeContract(IContract contract)
        {
            return _propertyValueOwnerBehavior.CanRealizeContract(contract);
        }

        public bool CanDerealizeContract(IContract contract)
        {
            return _propertyValueOwnerBehavior.CanDerealizeContract(contract);
        }

        public bool DerealizeContract(IContract contract)
        {
            return _propertyValueOwnerBehavior.DerealizeContract(contract);
        }

        public IOwnerProperties GetOwnerProperties(bool ignoreEvents)
        {
            return _propertyValueOwnerBehavior.GetOwnerProperties(ignoreEvents);
        }

        public IOwnerProperties GetOwnerProperties(OwnerPropertiesOptions options, bool ignoreEvents)
        {
            return _propertyValueOwnerBehavior.GetOwnerProperties(options, ignoreEvents);
        }

        public void SetProtection(byte protection)
        {
            _propertyValueOwnerBehavior.SetProtection(protection);
        }

        public bool TryGetProtection(out byte protection)
        {
            return _propertyValueOwnerBehavior.TryGetProtection(out protection);
        }

        public IEnumerable<IContract> GetAllContracts(IConceptAppointer conceptAppointer = null)
        {
            return _propertyValueOwnerBehavior.GetAllContracts(conceptAppointer);
        }

        public void ClonePropertyValue(IConceptPropertySource conceptPropertySource)
        {
            _propertyValueOwnerBehavior.ClonePropertyValue(conceptPropertySource);
        }

        public IAssignedPropValue GetAssignedPropValue(IPropertyQualifier propertyQualifier)
        {
            return _propertyValueOwnerBehavior.GetAssignedPropValue(propertyQualifier);
        }

        /// <summary>
        /// Finds the column of the owning table whose definition column equals the given source. If
        /// there is none, it throws, so only this table's columns can be assigned. The measureUnit
        /// argument is not used; the column's own unit is passed on instead. For example, if a
        /// column is defined in metres and a value arrives tagged in feet, the assignment is stored
        /// with metres.
        /// </summary>
        public void StaticAssign(IContractPropertySource contractPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit, IContractRealization contractRealization = null)
        {
            var column = OwningValue.Columns.FirstOrDefault(processingColumn => Equals(processingColumn.TablePropertyDefinitionColumn, contractPropertySource));
            if (column == null)
            {
                throw new CannotAssignValueToRowForAnyPropertyQualifierExceptTableColumnFromCurrentTableException(StringResources.CannotAssignValueToRowForAnyPropertyQualifier);
            }

            _propertyValueOwnerBehavior.StaticAssign(contractPropertySource, propertyValue, column.MeasureUnit, contractRealization);
        }

        public bool StaticAssignDirect(IConceptPropertySource conceptPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit)
        {
            return _propertyValueOwnerBehavior.StaticAssignDirect(conceptPropertySource, propertyValue, measureUnit);
        }

        public bool DeleteContractPropValueBy(IContractPropertySource conceptPropertySource)
        {
            return _propertyValueOwnerBehavior.DeleteContractPropValueBy(conceptPropertySource);
        }

        public void ClonePropertyValues(IContract contract)
        {
            _propertyValueOwnerBehavior.ClonePropertyValues(contract);
        }

        public void StaticDelete(IContractPropertySource conceptPropertySource, IContractRealization contractRealization = null)
        {
            _propertyValueOwnerBehavior.StaticDelete(conceptPropertySource, contractRealization);
        }

        public bool HasOriginImpl(IPropertyQualifier clonedPropertyQualifier)
        {
            return _propertyValueOwnerBehavior.HasOriginImpl(clonedPropertyQualifier);
        }

        public IPropertyImplementation CreateClonedPropertyImpl(IPropertyQualifier originPropertyQualifier, IPropertyOwner targetPropertyOwner, IPropertyQualifier clonedPropertyQualifier)
        {
            return _propertyValueOwnerBehavior.CreateClonedPropertyImpl(originPropertyQualifier, targetPropertyOwner, clonedPropertyQualifier);
        }

        public void StaticAssignLinked(IContractPropertySource contractPropertySource, IPropertyOwner destinationPropertyOwner)
        {
            _propertyValueOwnerBehavior.StaticAssignLinked(contractPropertySource, destinationPropertyOwner);
        }

        public void CopyPropertyValues(IPropertyOwner dstOwner)
        {
            _propertyValueOwnerBehavior.CopyPropertyValues(dstOwner);
        }

        public void AddDynamicProperty(IContractPropertySource contractPropertySource)
        {
            _propertyValueOwnerBehavior.AddDynamicProperty(contractPropertySource);
        }

        /// <summary>
        /// This maps to the behavior's GetManualContractRealization, not a method with the same
        /// name.
        /// </summary>
        public IContractRealization GetContractRealization(IContract contract)
        {
            return _propertyValueOwnerBehavior.GetManualContractRealization(contract);
        }

        public byte GetProtection()
        {
            return _propertyValueOwnerBehavior.GetProtection();
        }

        public ISet<IContract> GetRealizedContracts()
        {
            return _propertyValueOwnerBehavior.GetRealizedContracts();
        }

        public void StaticDeleteLinked(IContractPropertySource conceptPropertySource)
        {
            _propertyValueOwnerBehavior.StaticDeleteLinked(conceptPropertySource);
        }

        public bool Realizes(IContract contract)
        {
            return _propertyValueOwnerBehavior.Realizes(contract);
        }

        public bool IsValueValidByUniqueness(IContractPropertySource contractPropertySource, IPropertyValue propValue, IMeasureUnit measureUnit, IContractRealization contractRealization)
        {
            return _propertyValueOwnerBehavior.IsValueValidByUniqueness(contractPropertySource, propValue, measureUnit, contractRealization);
        }

        public IEnumerable<IConcept> GetHighIndependentBuiltinConcepts()
        {
            return _propertyValueOwnerBehavior.GetHighIndependentBuiltinConcepts();
        }

        /// <summary>
        /// Narrows the base data to the row data type that the constructor requires.
        /// </summary>
        public ITablePropertyRowData Data => (ITablePropertyRowData)base.Data;

        public IModelCollection<IDirectPropValue> DirectPropValueData => _propertyValueOwnerBehavior.DirectPropValueData;

        public IModelCollection<IPropertyDefinition> PropDef => _propertyValueOwnerBehavior.PropDef;

        /// <summary>
        /// A no-op. The row does not react to value changes through this callback.
        /// </summary>
        public void OnPropertyValueChanged(IPropertyValue oldPropertyValue, IPropertyValue newPropertyValue, IContract concept, IPropertyDefinition propDef) { }

        /// <summary>
        /// Rows take no direct role property definitions, so this throws the same exception as an
        /// out-of-table assignment. GetRolePropDef and RemoveRolePropDef report that nothing
        /// exists.
        /// </summary>
        public IDirectPropValue EnsureRolePropDef(IPropertyDefinition obj) => throw new CannotAssignValueToRowForAnyPropertyQualifierExceptTableColumnFromCurrentTableException(StringResources.CannotAssignValueToRowForAnyPropertyQualifier);

        public IDirectPropValue GetRolePropDef(IPropertyDefinition obj) => null;

        public bool RemoveRolePropDef(IPropertyDefinition obj) => false;

        public IPropertyValue AssignPropertyValue(IPropertyDefinition propertyDefinition, IContract contract, IPropertyValueProxy proxy)
        {
            return _propertyValueOwnerBehavior.AssignPropertyValue(propertyDefinition, contract, proxy);
        }

        /// <summary>
        /// A row exposes no concept collection here and returns null rather than an empty
        /// collection.
        /// </summary>
        public IModelCollection<IConcept> AllConcepts => null;

        #endregion

        IPropertyValueOwnerData IPropertyOwner.Data => Data;

        public int Hash
        {
            get { return _propertyValueOwnerBehavior.Hash; }
            set { _propertyValueOwnerBehavior.Hash = value; }
        }

        public IModelCollection<IContract> AllContracts => _propertyValueOwnerBehavior.AllContracts;

        public IModelCollection<IContract> RealizedContract => _propertyValueOwnerBehavior.RealizedContract;

        public IModelCollection<IContract> RealizedContracts => _propertyValueOwnerBehavior.RealizedContracts;

        /// <summary>
        /// A row has no auto-appointed concepts, so an empty collection is returned.
        /// </summary>
        public IModelCollection<IConcept> AutoAppointedConcepts => GetEmptyCollection<IConcept>();

        /// <summary>
        /// A calculated collection built by DeriveAutoAppointedFormulas. Its dependencies are given
        /// by SubscribeAutoAppointedFormulas.
        /// </summary>
        public IModelCollection<IAppointedFormula> AutoAppointedFormulas => _membersFactory.EnsureCalculatedCollectionMember(ref _autoAppointedFormulasMember, this,
            DeriveAutoAppointedFormulas, SubscribeAutoAppointedFormulas, nameof(AutoAppointedFormulas)).Collection;

        /// <summary>
        /// With no owner, the result is just the table value's appointed formulas. Otherwise it is
        /// those formulas unioned with the owner's auto-appointed formulas. Union drops duplicates,
        /// so a formula present in both appears only once.
        /// </summary>
        private IEnumerable<IAppointedFormula> DeriveAutoAppointedFormulas()
        {
            if (Owner == null)
            {
                var selfFormulas = OwningValue.AllAppointedFormulas;
                return selfFormulas;
            }
            else
            {
                return OwningValue.AllAppointedFormulas.Union(Owner.AutoAppointedFormulas);
            }
        }

        /// <summary>
        /// Lists the same sources that DeriveAutoAppointedFormulas reads, so a change in either one
        /// can invalidate the collection. The owner's collection is added only when an owner
        /// exists, matching the branch in the derive method.
        /// </summary>
        private IList<IPublisher> SubscribeAutoAppointedFormulas()
        {
            var result = new List<IPublisher>
            {
                OwningValue.AllAppointedFormulas
            };
            if (Owner != null)
                result.Add(Owner.AutoAppointedFormulas);
            return result;
        }

        public IModelCollection<IContractRealization> ContractRealization => _propertyValueOwnerBehavior.ContractRealization;

        public IModelCollection<IContractPropertySource> ContractPropertySource => _propertyValueOwnerBehavior.ContractPropertySource;

        public IModelCollection<IContractPropValue> ContractPropValueData => _propertyValueOwnerBehavior.ContractPropValueData;

        public IModelCollection<IContractPropertySource> DirectFormulaSource => _propertyValueOwnerBehavior.DirectFormulaSource;

        public IModelCollection<IConcept> InheritedConcepts => _propertyValueOwnerBehavior.InheritedConcepts;

        public IModelCollection<IOwnerFormula> OwnerFormulaData => _propertyValueOwnerBehavior.OwnerFormulaData;

        public IModelCollection<IPropertyImplementation> PropertyImplementationData => _propertyValueOwnerBehavior.PropertyImplementationData;

        public IModelCollection<IPropertyQualifier> PropertyQualifier => _propertyValueOwnerBehavior.PropertyQualifier;

        /// <summary>
        /// Rows define no scopes of their own.
        /// </summary>
        public IModelCollection<IOwnerScope> Scopes => GetEmptyCollection<IOwnerScope>();

        public List<IProperty> Properties => _propertyValueOwnerBehavior.Properties;

        public List<IProperty> GetProperties(OwnerPropertiesOptions options = OwnerPropertiesOptions.Default)
        {
            return _propertyValueOwnerBehavior.GetProperties(options);
        }

        /// <summary>
        /// A plain flag. Nothing in this class reads or sets it.
        /// </summary>
        public bool Prefetched { get; set; }

        /// <summary>
        /// Rows have no tile image.
        /// </summary>
        public IProperty TileImage => null;

        public IContractRealization EnsureRoleRealizedContract(IContract obj)
        {
            return _propertyValueOwnerBehavior.EnsureRoleRealizedContract(obj);
        }

        public IContractRealization GetRoleRealizedContract(IContract obj)
        {
            return _propertyValueOwnerBehavior.GetRoleRealizedContract(obj);
        }

        public bool RemoveRoleRealizedContract(IContract obj)
        {
            return _propertyValueOwnerBehavior.RemoveRoleRealizedContract(obj);
        }

        public IContractPropValue EnsureRoleContractPropertySource(IContractPropertySource obj)
        {
            return _propertyValueOwnerBehavior.EnsureRoleContractPropertySource(obj);
        }

        public IContractPropValue GetRoleContractPropertySource(IContractPropertySource obj)
        {
            return _propertyValueOwnerBehavior.GetRoleContractPropertySource(obj);
        }

        public bool RemoveRoleContractPropertySource(IContractPropertySource obj)
        {
            return _propertyValueOwnerBehavior.RemoveRoleContractPropertySource(obj);
        }

        public IOwnerFormula EnsureRoleDirectFormulaSource(IContractPropertySource obj)
        {
            return _propertyValueOwnerBehavior.EnsureRoleDirectFormulaSource(obj);
        }

        public IOwnerFormula GetRoleDirectFormulaSource(IContractPropertySource obj)
        {
            return _propertyValueOwnerBehavior.GetRoleDirectFormulaSource(obj);
        }

        public bool RemoveRoleDirectFormulaSource(IContractPropertySource obj)
        {
            return _propertyValueOwnerBehavior.RemoveRoleDirectFormulaSource(obj);
        }

        public IPropertyImplementation EnsureRolePropertyQualifier(IPropertyQualifier obj)
        {
            return _propertyValueOwnerBehavior.EnsureRolePropertyQualifier(obj);
        }

        public IPropertyImplementation GetRolePropertyQualifier(IPropertyQualifier obj)
        {
            return _propertyValueOwnerBehavior.GetRolePropertyQualifier(obj);
        }

        public bool RemoveRolePropertyQualifier(IPropertyQualifier obj)
        {
            return _propertyValueOwnerBehavior.RemoveRolePropertyQualifier(obj);
        }

        public IPropertyValue GetPropertyValue(string propDefCode)
        {
            return _propertyValueOwnerBehavior.GetPropertyValue(propDefCode);
        }

        public IProperty GetProperty(string propDefCode, IContract contract, bool ignoreEvents)
        {
            return _propertyValueOwnerBehavior.GetProperty(propDefCode, contract, ignoreEvents);
        }

        public IProperty GetProperty(IPropertyQualifier qualifier, bool ignoreEvents)
        {
            return _propertyValueOwnerBehavior.GetProperty(qualifier, ignoreEvents);
        }

        public List<IProperty> GetAllSuitableProperties(IPropertyQualifier qualifier, OwnerPropertiesOptions options)
        {
            return _propertyValueOwnerBehavior.GetAllSuitableProperties(qualifier, options);
        }

        #region Methods for table properties

        #region TableColumnAsVariable

        /// <summary>
        /// The contract property source is ignored. Every column in the row reports the row's own
        /// stored right.
        /// </summary>
        public Right GetRightForPropertyByContractPropertySource(IContractPropertySource contractPropertySource)
        {
            return Data.Right;
        }

        /// <summary>
        /// Asks the row's owner for the publishers. A row without an owner yields an empty array
        /// rather than null, so callers can enumerate the result directly.
        /// </summary>
        public IReadOnlyCollection<IPublisher> GetRightByContractPropertySourceChangedEventPublishers(IContractPropertySource contractPropertySource)
        {
            return Owner?.GetRightByContractPropertySourceChangedEventPublishers(contractPropertySource) ?? Array.Empty<IPublisher>();
        }

        #endregion

        /// <summary>
        /// Asks the factory to wrap the row's table value data on each access. Callers in this
        /// class guard the result with null-conditional access, except CompleteCreate and the
        /// Owning-based members.
        /// </summary>
        public ITablePropertyValue TablePropertyValue
        {
            get { return _registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateTablePropertyValue(Data.TablePropertyValue); }
        }
        /// <summary>
        /// The owner of the table value, or null when there is no table value.
        /// </summary>
        public IPropertyOwner Owner => TablePropertyValue?.Owner;

        /// <summary>
        /// Another name for TablePropertyValue, used by the formula and position logic.
        /// </summary>
        public ITablePropertyValue OwningValue => TablePropertyValue;

        /// <summary>
        /// Builds the position member on first use. It combines the derive, subscribe and
        /// reverse-derive delegates so that Position works for both reading and writing.
        /// </summary>
        private ICalculatedMember<int> PositionMember => _positionMember ?? (_positionMember = _membersFactory.CreateCalculatedMember(this, DerivePosition, nameof(Position), SubscribePosition, ReverseDerivePosition));

        /// <summary>
        /// Takes a snapshot of the rows and finds this row in it. List.IndexOf returns -1 when the
        /// row is not in the table.
        /// </summary>
        private int DerivePosition()
        {
            return OwningValue.Rows.ToList().IndexOf(this);
        }

        /// <summary>
        /// Runs when Position is set. Setting the current value returns false and moves nothing.
        /// Otherwise the rows are moved and true is returned. For example, a row at index 3 set to
        /// 1 calls RowsMove(3, 1).
        /// </summary>
        private bool ReverseDerivePosition(int value)
        {
            int oldValue = Position;
            if (oldValue == value)
                return false; // change wasn't actually made
            OwningValue.RowsMove(oldValue, value);
            return true;
        }

        /// <summary>
        /// Depends only on the rows collection, so adding, removing or moving any row can change
        /// this row's index.
        /// </summary>
        private IList<IPublisher> SubscribePosition()
        {
            return new List<IPublisher> { OwningValue.Rows };
        }

        /// <summary>
        /// Reads and writes go through the calculated member, so the setter ends in
        /// ReverseDerivePosition.
        /// </summary>
        public int Position
        {
            get { return PositionMember.Value; }
            set { PositionMember.Value = value; }
        }

        /// <summary>
        /// Deletion is handed to the row data's private delete.
        /// </summary>
        public void Delete()
        {
            Data.PrivateDelete();
        }

        /// <summary>
        /// Resubscribing comes first, so later right changes on the table value reach
        /// OnRightMustBeUpdated even when the table value is absent now.
        /// </summary>
        public Right? CalculateRight()
        {
            ResubscribeForRightMustBeChanged();
            var composerRight = TablePropertyValue?.CalculateRight();
            // If a row hasn't loaded parent property value rights, the row itself loses the rights
            // It can be up to TrivialRight, for example, but for tables we want to override it, as lazy loading is available.
            return composerRight ?? new Right(true, true, false);
        }

        /// <summary>
        /// The handler uses below-normal priority. Its publisher is set to the current table value
        /// data whenever that data exists. When the data is null, the previously set publishers are
        /// kept.
        /// </summary>
        private void ResubscribeForRightMustBeChanged()
        {
            if (_subscriber == null)
            {
                _subscriber = new MemberEventHandler(SubscriptionsManager, new SubscriptionInfo(SubscriptionPriority.BelowNormal), OnRightMustBeUpdated);
            }

            if (TablePropertyValue?.Data != null)
            {
                _subscriber.SetPublishers(new List<IPublisher> { TablePropertyValue.Data });
            }
        }

        /// <summary>
        /// Events from the table value data are ignored unless they are right changes. Any other
        /// publisher's events always lead to a refresh. On a refresh, the stored right is reset and
        /// read again, and the old and new rights are passed to the change notification.
        /// </summary>
        private void OnRightMustBeUpdated(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
        {
            if (Equals(publisher, TablePropertyValue?.Data) && !(@event is RightChangedEvent))
            {
                // Do not listen to another right events to prevent an events' flood.
                return;
            }

            var previousData = Data.Right;
            Data.ResetRight();
            var freshData = Data.Right;
            Data.NotifyRightChangedEvent(previousData, freshData);
        }

        /// <summary>
        /// Realizes the table's definition contract on the new row, which gives the row that
        /// definition's properties. The table value must exist at this point.
        /// </summary>
        public void CompleteCreate()
        {
            RealizeContract(TablePropertyValue.Definition);
        }

        /// <summary>
        /// Derives the base members first, then subscribes the position member. Reading
        /// PositionMember also creates it if needed.
        /// </summary>
        public override void SignAllDerived()
        {
            base.SignAllDerived();
            PositionMember.SubscribeValue();
        }

        #endregion

        /// <summary>
        /// The identifier is stored on the data, which must also implement the id interface;
        /// otherwise the cast throws.
        /// </summary>
        public Guid Id
        {
            get { return ((IAbleToHaveIdData)Data).Id; }
            set { ((IAbleToHaveIdData)Data).Id = value; }
        }
    }
}
