/*
 * Models one row of a viewpoint factory table as a property-value owner with its own code. Nearly
 * all property, contract and qualifier members forward to an owner behavior that the constructor
 * creates from the registry. A few members return fixed empty or null values. Auto-appointed
 * concepts and Code are calculated members built through the members factory. Each is given a
 * derive function and a function that lists the publishers it depends on. Code reads and writes
 * InnerCode, and writing it also rebuilds AbsoluteCode from the parent element factory table row.
 * Rights come from a group reached through the chain of parent objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories
{
    /// <summary>
    /// Joins the ModelObject base with delegation to behavior objects. Most members are one-line
    /// forwards, so their rules live in the behavior rather than in this class.
    /// </summary>
    public class ViewpointFactoryTableRow : ModelObject, IViewpointFactoryTableRow
    {
        /// <summary>
        /// Supplies the sub-registries, the members factory and the model objects factory, and
        /// records auto-modified objects for this row.
        /// </summary>
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// Created once in the constructor with this row as its owner. Every delegating property
        /// member below goes through this single instance.
        /// </summary>
        private readonly IPropertyValueOwnerBehavior _propertyValueOwnerBehavior;

        /// <summary>
        /// Stays null until CalculateRight first finds a group, and after that holds the provider
        /// subscribed to that group.
        /// </summary>
        private ModelObjectRightChangedEventProvider _rightChangedEventProvider;
        private readonly ICodeableApiObjectBehavior _codeableApiObjectBehavior;
        /// <summary>
        /// Slot for the calculated member behind AutoAppointedConcepts. It is handed by reference
        /// to the members factory on every read of that property.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<IConcept>> _autoAppointedConceptsMember;
        /// <summary>
        /// Stays null until CodeMember is first read, and the ??= there fills it exactly once.
        /// </summary>
        private ICalculatedMember<string> _codeMember;

        /// <summary>
        /// Resolved through the common registry on each access rather than cached.
        /// </summary>
        protected IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

        /// <summary>
        /// The base constructor runs first, so Data is available before the behaviors are created.
        /// </summary>
        public ViewpointFactoryTableRow(IViewpointFactoryTableRowData data,
            ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            // Must be assigned before the next two lines, because both create their behavior
            // through this field.
            _registry = registry;
            // Passing this lets the behavior reach back into the row, for example its Data.
            _propertyValueOwnerBehavior = _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnerBehavior(this);
            _codeableApiObjectBehavior = _registry.CommonModelRegistry.ModelObjectsFactory.CreateAbleToHaveCodeBehavior(this);
        }

        /// <summary>
        /// Explicit interface implementation that exposes the row's typed Data as owner data.
        /// </summary>
        IPropertyValueOwnerData IPropertyOwner.Data => Data;

        /// <summary>
        /// Stored in the property-value owner behavior, not in this row.
        /// </summary>
        public int Hash
        {
            get => _propertyValueOwnerBehavior.Hash;
            set => _propertyValueOwnerBehavior.Hash = value;
        }

        public IModelCollection<IContract> AllContracts => _propertyValueOwnerBehavior.AllContracts;

        public IModelCollection<IContract> RealizedContract => _propertyValueOwnerBehavior.RealizedContract;

        public IModelCollection<IContract> RealizedContracts => _propertyValueOwnerBehavior.RealizedContracts;

        /// <summary>
        /// Each read asks the members factory to ensure the member exists, using
        /// DeriveAutoAppointedConcepts and SubscribeAutoAppointedConcepts, then returns its
        /// Collection.
        /// </summary>
        public IModelCollection<IConcept> AutoAppointedConcepts =>
            MembersFactory.EnsureCalculatedCollectionMember(ref _autoAppointedConceptsMember, this, DeriveAutoAppointedConcepts,
                SubscribeAutoAppointedConcepts, nameof(AutoAppointedConcepts)).Collection;

        /// <summary>
        /// Always an empty collection, so this row never gets formulas auto-appointed.
        /// </summary>
        public IModelCollection<IAppointedFormula> AutoAppointedFormulas => GetEmptyCollection<IAppointedFormula>();

        public IModelCollection<IContractRealization> ContractRealization => _propertyValueOwnerBehavior.ContractRealization;

        public IModelCollection<IContractPropertySource> ContractPropertySource => _propertyValueOwnerBehavior.ContractPropertySource;

        public IModelCollection<IContractPropValue> ContractPropValueData => _propertyValueOwnerBehavior.ContractPropValueData;

        public IModelCollection<IContractPropertySource> DirectFormulaSource => _propertyValueOwnerBehavior.DirectFormulaSource;

        public IModelCollection<IConcept> InheritedConcepts => _propertyValueOwnerBehavior.InheritedConcepts;

        public IModelCollection<IOwnerFormula> OwnerFormulaData => _propertyValueOwnerBehavior.OwnerFormulaData;

        public IModelCollection<IPropertyImplementation> PropertyImplementationData => _propertyValueOwnerBehavior.PropertyImplementationData;

        public IModelCollection<IPropertyQualifier> PropertyQualifier => _propertyValueOwnerBehavior.PropertyQualifier;

        /// <summary>
        /// Always an empty collection, so this row has no owner scopes.
        /// </summary>
        public IModelCollection<IOwnerScope> Scopes => GetEmptyCollection<IOwnerScope>();

        public List<IProperty> Properties => _propertyValueOwnerBehavior.Properties;

        public List<IProperty> GetProperties(OwnerPropertiesOptions options = OwnerPropertiesOptions.Default) => _propertyValueOwnerBehavior.GetProperties(options);

        public bool Prefetched { get; set; }

        /// <summary>
        /// Always null, so this row never offers a tile image.
        /// </summary>
        public IProperty TileImage => null;

        public IContractRealization RealizeContract(IContract contract) => _propertyValueOwnerBehavior.RealizeContract(contract);

        public bool DerealizeContract(IContract contract) => _propertyValueOwnerBehavior.DerealizeContract(contract);

        public bool CanRealizeContract(IContract contract) => _propertyValueOwnerBehavior.CanRealizeContract(contract);

        public bool CanDerealizeContract(IContract contract) => _propertyValueOwnerBehavior.CanDerealizeContract(contract);

        public IContractRealization EnsureRoleRealizedContract(IContract obj) => _propertyValueOwnerBehavior.EnsureRoleRealizedContract(obj);

        public IContractRealization GetRoleRealizedContract(IContract obj) => _propertyValueOwnerBehavior.GetRoleRealizedContract(obj);

        public bool RemoveRoleRealizedContract(IContract obj) => _propertyValueOwnerBehavior.RemoveRoleRealizedContract(obj);

        public IContractPropValue EnsureRoleContractPropertySource(IContractPropertySource obj) => _propertyValueOwnerBehavior.EnsureRoleContractPropertySource(obj);

        public IContractPropValue GetRoleContractPropertySource(IContractPropertySource obj) => _propertyValueOwnerBehavior.GetRoleContractPropertySource(obj);

        public bool RemoveRoleContractPropertySource(IContractPropertySource obj) => _propertyValueOwnerBehavior.RemoveRoleContractPropertySource(obj);

        public IOwnerFormula EnsureRoleDirectFormulaSource(IContractPropertySource obj) => _propertyValueOwnerBehavior.EnsureRoleDirectFormulaSource(obj);

        public IOwnerFormula GetRoleDirectFormulaSource(IContractPropertySource obj) => _propertyValueOwnerBehavior.GetRoleDirectFormulaSource(obj);

        public bool RemoveRoleDirectFormulaSource(IContractPropertySource obj) => _propertyValueOwnerBehavior.RemoveRoleDirectFormulaSource(obj);

        public IPropertyImplementation EnsureRolePropertyQualifier(IPropertyQualifier obj) => _propertyValueOwnerBehavior.EnsureRolePropertyQualifier(obj);

        public IPropertyImplementation GetRolePropertyQualifier(IPropertyQualifier obj) => _propertyValueOwnerBehavior.GetRolePropertyQualifier(obj);

        public bool RemoveRolePropertyQualifier(IPropertyQualifier obj) => _propertyValueOwnerBehavior.RemoveRolePropertyQualifier(obj);

        public IOwnerProperties GetOwnerProperties(bool ignoreEvents) => _propertyValueOwnerBehavior.GetOwnerProperties(ignoreEvents);

        public IOwnerProperties GetOwnerProperties(OwnerPropertiesOptions options, bool ignoreEvents) => _propertyValueOwnerBehavior.GetOwnerProperties(options, ignoreEvents);

        public IEnumerable<IConcept> GetHighIndependentBuiltinConcepts() => _propertyValueOwnerBehavior.GetHighIndependentBuiltinConcepts();

        public IPropertyValue GetPropertyValue(string propDefCode) => _propertyValueOwnerBehavior.GetPropertyValue(propDefCode);

        public IProperty GetProperty(string propDefCode, IContract contract, bool ignoreEvents) => _propertyValueOwnerBehavior.GetProperty(propDefCode, contract, ignoreEvents);

        public IProperty GetProperty(IPropertyQualifier qualifier, bool ignoreEvents) => _propertyValueOwnerBehavior.GetProperty(qualifier, ignoreEvents);

        public List<IProperty> GetAllSuitableProperties(IPropertyQualifier qualifier, OwnerPropertiesOptions options) =>
            _propertyValueOwnerBehavior.GetAllSuitableProperties(qualifier, options);

        /// <summary>
        /// Ignores the argument and returns the row's own data right. Every property of the row
        /// therefore shares one right.
        /// </summary>
        public Engine.Concurrency.Package.Right GetRightForPropertyByContractPropertySource(IContractPropertySource contractPropertySource) => Data.Right;

        /// <summary>
        /// Matches the method above: the only publisher for a right change of any source is the
        /// row's own data.
        /// </summary>
        public IReadOnlyCollection<IPublisher> GetRightByContractPropertySourceChangedEventPublishers(IContractPropertySource contractPropertySource) => new[] { Data };

        public void SetProtection(byte protection) => _propertyValueOwnerBehavior.SetProtection(protection);

        public bool TryGetProtection(out byte protection) => _propertyValueOwnerBehavior.TryGetProtection(out protection);

        public IEnumerable<IContract> GetAllContracts(IConceptAppointer conceptAppointer = null) => _propertyValueOwnerBehavior.GetAllContracts(conceptAppointer);

        public void ClonePropertyValue(IConceptPropertySource conceptPropertySource) => _propertyValueOwnerBehavior.ClonePropertyValue(conceptPropertySource);

        public IAssignedPropValue GetAssignedPropValue(IPropertyQualifier propertyQualifier) => _propertyValueOwnerBehavior.GetAssignedPropValue(propertyQualifier);

        public void StaticAssign(IContractPropertySource contractPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit, IContractRealization contractRealization = null) =>
            _propertyValueOwnerBehavior.StaticAssign(contractPropertySource, propertyValue, measureUnit, contractRealization);

        public bool StaticAssignDirect(IConceptPropertySource conceptPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit) => _propertyValueOwnerBehavior.StaticAssignDirect(conceptPropertySource, propertyValue, measureUnit);

        public bool DeleteContractPropValueBy(IContractPropertySource conceptPropertySource) => _propertyValueOwnerBehavior.DeleteContractPropValueBy(conceptPropertySource);

        public void ClonePropertyValues(IContract contract) => _propertyValueOwnerBehavior.ClonePropertyValues(contract);

        public void StaticDelete(IContractPropertySource conceptPropertySource, IContractRealization contractRealization = null) => _propertyValueOwnerBehavior.StaticDelete(conceptPropertySource, contractRealization);

        public bool HasOriginImpl(IPropertyQualifier clonedPropertyQualifier) => _propertyValueOwnerBehavior.HasOriginImpl(clonedPropertyQualifier);

        public IPropertyImplementation CreateClonedPropertyImpl(IPropertyQualifier originPropertyQualifier, IPropertyOwner targetPropertyOwner,
            IPropertyQualifier clonedPropertyQualifier) => _propertyValueOwnerBehavior.CreateClonedPropertyImpl(originPropertyQualifier, targetPropertyOwner, clonedPropertyQualifier);

        public void StaticAssignLinked(IContractPropertySource contractPropertySource, IPropertyOwner destinationPropertyOwner) => _propertyValueOwnerBehavior.StaticAssignLinked(contractPropertySource, destinationPropertyOwner);

        public void CopyPropertyValues(IPropertyOwner dstOwner) => _propertyValueOwnerBehavior.CopyPropertyValues(dstOwner);

        public void AddDynamicProperty(IContractPropertySource contractPropertySource) => _propertyValueOwnerBehavior.AddDynamicProperty(contractPropertySource);

        /// <summary>
        /// Forwards to GetManualContractRealization, so only the behavior's manual realization is
        /// returned.
        /// </summary>
        public IContractRealization GetContractRealization(IContract contract) => _propertyValueOwnerBehavior.GetManualContractRealization(contract);

        public byte GetProtection() => _propertyValueOwnerBehavior.GetProtection();

        public ISet<IContract> GetRealizedContracts() => _propertyValueOwnerBehavior.GetRealizedContracts();

        public void StaticDeleteLinked(IContractPropertySource conceptPropertySource) => _propertyValueOwnerBehavior.StaticDeleteLinked(conceptPropertySource);

        public bool Realizes(IContract contract) => _propertyValueOwnerBehavior.Realizes(contract);

        public bool IsValueValidByUniqueness(IContractPropertySource contractPropertySource, IPropertyValue propValue, IMeasureUnit measureUnit, IContractRealization contractRealization) => 
            _propertyValueOwnerBehavior.IsValueValidByUniqueness(contractPropertySource, propValue, measureUnit, contractRealization);

        /// <summary>
        /// Always empty, so GetHighIndependentConcepts is called with an empty built-in list.
        /// </summary>
        private IList<IConcept> BuiltInConcepts() => Array.Empty<IConcept>();

        /// <summary>
        /// Takes the registry's high independent concepts for the empty built-in list. When a
        /// parent table exists, it adds the table's auto-appointed concepts. Union drops
        /// duplicates: registry {A,B} plus table {B,C} gives {A,B,C}.
        /// </summary>
        private IEnumerable<IConcept> DeriveAutoAppointedConcepts()
        {
            var concepts = _registry.ConceptsPackageRegistry.GetHighIndependentConcepts(BuiltInConcepts());
            // Without a parent table, only the registry concepts are returned.
            if (ViewpointFactoryTable == null)
                return concepts;
            return concepts.Union(((IConceptAppointer)ViewpointFactoryTable).GetAutoAppointedConcepts());
        }

        /// <summary>
        /// Lists what the auto-appointed concepts depend on: the parent table's
        /// EffectiveAppointedConcepts collection and the IsMandatory member of each of its items.
        /// Without a parent table the list is empty.
        /// </summary>
        private IList<IPublisher> SubscribeAutoAppointedConcepts()
        {
            var publishers = new List<IPublisher>();
            if (ViewpointFactoryTable == null)
                return publishers;

            var parentAppointed = ((IConceptAppointer)ViewpointFactoryTable).EffectiveAppointedConcepts;
            publishers.Add(parentAppointed);
            // One proxy is built for each item present at the time of this call, watching only its
            // IsMandatory member.
            publishers.AddRange(parentAppointed.Select(t => new MemberProxy(t, nameof(t.IsMandatory))));
            return publishers;
        }

        ICustomPropertyValueOwnerData IPropertyValueOwner.Data => Data;

        /// <summary>
        /// Each read calls the model objects factory again with the data's table reference. The
        /// derive and subscribe methods above therefore resolve the table twice each.
        /// </summary>
        public IViewpointFactoryTable ViewpointFactoryTable => (IViewpointFactoryTable)_registry.ModelObjectsFactory.Create(Data.ViewpointFactoryTable);

        /// <summary>
        /// Hides base.Data by casting it to the row-specific data type. The cast assumes the
        /// constructor received row data.
        /// </summary>
        public new IViewpointFactoryTableRowData Data => (IViewpointFactoryTableRowData)base.Data;

        public IModelCollection<IDirectPropValue> DirectPropValueData => _propertyValueOwnerBehavior.DirectPropValueData;

        public IModelCollection<IPropertyDefinition> PropDef => _propertyValueOwnerBehavior.PropDef;

        /// <summary>
        /// All four arguments are ignored. Any value change only registers this row with the
        /// registry as auto-modified, passing false.
        /// </summary>
        public void OnPropertyValueChanged(IPropertyValue oldPropertyValue, IPropertyValue newPropertyValue, IContract concept, IPropertyDefinition propDef) => _registry.RegisterAutoModifiedObject(this, false);

        public IDirectPropValue EnsureRolePropDef(IPropertyDefinition obj) => _propertyValueOwnerBehavior.EnsureRolePropDef(obj);

        public IDirectPropValue GetRolePropDef(IPropertyDefinition obj) => _propertyValueOwnerBehavior.GetRolePropDef(obj);

        public bool RemoveRolePropDef(IPropertyDefinition obj) => _propertyValueOwnerBehavior.RemoveRolePropDef(obj);

        public IPropertyValue AssignPropertyValue(IPropertyDefinition propertyDefinition, IContract contract, IPropertyValueProxy proxy) => _propertyValueOwnerBehavior.AssignPropertyValue(propertyDefinition, contract, proxy);

        /// <summary>
        /// Deletion is left entirely to the data object; nothing here touches the behaviors.
        /// </summary>
        public void Delete()
        {
            Data.PrivateDelete();
        }

        /// <summary>
        /// Base handling runs first. Then AbsoluteCode and InnerCode changes are raised again as
        /// property-changed notifications under the same names. Any other member name, including
        /// Code, goes only through the base.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case nameof(AbsoluteCode):
                    OnPropertyChanged(nameof(AbsoluteCode));
                    break;
                case nameof(InnerCode):
                    OnPropertyChanged(nameof(InnerCode));
                    break;
            }
        }

        /// <summary>
        /// Creates the right-change provider on the first call that resolves a group and subscribes
        /// it to that group. Later calls reuse the same provider and do not subscribe again.
        /// </summary>
        public Engine.Concurrency.Package.Right? CalculateRight()
        {
            // The null-conditional chain yields a null group if any link from the table up to the
            // group is missing.
            var group = ViewpointFactoryTable?.ElementFactoryTableRow?.ElementFactoryTable?.ElementFactory?.Group?.Data;
            // The provider stays subscribed to the first group it saw. If the chain later resolves
            // to a different group, no new subscription is made.
            if (_rightChangedEventProvider == null && group != null)
            {
                _rightChangedEventProvider =
                    new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
                _rightChangedEventProvider.SubscribeFor(group);
            }

            // The nullable return value separates "no group reachable" from an actual right.
            if (group == null)
                return null;
            return group.Right;
        }

        #region Вписано разработчиком

        /// <summary>
        /// Reads and writes go through the IAbleToHaveIdData view of the same data object.
        /// </summary>
        public Guid Id
        {
            get => ((IAbleToHaveIdData)Data).Id;
            set => ((IAbleToHaveIdData)Data).Id = value;
        }

        public string InnerCode
        {
            get => Data.InnerCode;
            set => Data.InnerCode = value;
        }

        /// <summary>
        /// Always null rather than an empty sequence, so callers must check for null before
        /// enumerating.
        /// </summary>
        public IEnumerable<ICodeableApiObject> Siblings
        {
            get => null;
        }

        #region Code

        /// <summary>
        /// Built on first use with DeriveCode as the getter, SubscribeCode for dependencies and
        /// ReverseDeriveCode for assignments.
        /// </summary>
        private ICalculatedMember<string> CodeMember => _codeMember ??=
            MembersFactory.CreateCalculatedMember<string>(this, DeriveCode, nameof(Code), SubscribeCode, ReverseDeriveCode);

        /// <summary>
        /// A read gives the value derived from InnerCode. An assignment is handed to
        /// ReverseDeriveCode through the calculated member.
        /// </summary>
        public string Code
        {
            get => CodeMember.Value;
            set => CodeMember.Value = value;
        }

        #endregion

        /// <summary>
        /// Builds the parent row's absolute code, then ":viewpoint[", then Code, then "]". For
        /// example, parent "F1" and Code "V2" give "F1:viewpoint[V2]". Both ViewpointFactoryTable
        /// and its ElementFactoryTableRow are dereferenced directly, so both must be present.
        /// </summary>
        public void UpdateAbsoluteCode()
        {
            var parentCode = ((IAbsoluteCodeableApiObject)ViewpointFactoryTable.ElementFactoryTableRow).AbsoluteCode;
            AbsoluteCode = parentCode + ":viewpoint[" + Code + "]";
        }

        public string AbsoluteCode
        {
            get => Data.AbsoluteCode;
            set
            {
                // Writes to the data only when the value differs, so an unchanged code leaves the
                // data untouched.
                if (AbsoluteCode != value)
                    Data.AbsoluteCode = value;
            }
        }

        /// <summary>
        /// Recomputes this row's absolute code from the parent row's current absolute code.
        /// </summary>
        public void OnElementFactoryTableRowCodeChanged()
        {
            UpdateAbsoluteCode();
        }

        /// <summary>
        /// Code is simply the current InnerCode.
        /// </summary>
        private string DeriveCode()
        {
            return InnerCode;
        }

        /// <summary>
        /// Makes the calculated Code depend on InnerCode, so a change to InnerCode refreshes Code.
        /// </summary>
        private IPublisher SubscribeCode()
        {
            return new MemberProxy(this, nameof(InnerCode));
        }

        /// <summary>
        /// Null or empty values are rejected with a CodificationException before anything changes.
        /// Otherwise InnerCode is stored first, because UpdateAbsoluteCode reads Code, which is
        /// derived from InnerCode. Reversing the two steps would build the absolute code from the
        /// old value. Accepted values always return true.
        /// </summary>
        private bool ReverseDeriveCode(string value)
        {
            if (string.IsNullOrEmpty(value))
                throw new CodificationException(Wrapper.Common.StringResources.CodeableApiObjCodeValueCannotBeEmpty);
            InnerCode = value;
            UpdateAbsoluteCode();
            return true;
        }

        #endregion
    }
}
