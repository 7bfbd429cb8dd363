/*
 * Wraps a contract property source's stored data object as a live model object: simple values and
 * role relations are read from and written to Data, and flags stored as bits in Options are
 * exposed as calculated members. Each flag pairs a Derive method that reads Options with a
 * Subscribe method that lists the publishers it depends on. Settable flags also have a
 * ReverseDerive method, which checks the matching Enabled flag and then goes through SetOption, so
 * a bit can be set only when the property definition allows it. Changes to the absolute code and
 * display name go through compare-then-notify setters that raise persistent events, and the
 * absolute code change also updates the stored hash. Default-value handling links
 * IsDefaultIfEmpty, the lazily built DefaultPropertyValueProperty and
 * ReplaceStoredValuesInRealizers, which move stored values in and out of the contract's realizers
 * when the default or the flag changes.
 */
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.AsyncOperations;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ImageProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts
{
    /// <summary>
    /// Свойство концепта
    /// </summary>
    public abstract partial class ContractPropertySource : ModelObject,
        IContractPropertySource, 
        IContractPropertySourceInternal
    {
        /// <summary>
        /// Set once in the constructor. The single-value-owner and persistent-publisher behaviors
        /// are built around this instance, and many members below simply forward to them. The
        /// absolute-code behavior is created without an owner, and UpdateAbsoluteCode uses it only
        /// to join code qualifiers.
        /// </summary>
        private readonly IAbsoluteCodeableApiObjectBehavior _absoluteCodeableApiObjectBehavior;
        /// <summary>
        /// The CommonModelRegistry's members factory, kept in a field so every calculated and
        /// stored member of this class is built by the same factory.
        /// </summary>
        protected readonly IMembersFactory _membersFactory;
        private readonly IPersistentPublisherBehavior _persistentPublisherBehavior;
        protected readonly IPropertiesModelRegistry _registry;
        private readonly ISinglePropertyValueOwnerBehavior _singlePropertyValueOwnerBehavior;

        /// <summary>
        /// Stored collection wrappers are held through WeakReference, so a wrapper may be collected
        /// once nothing else refers to it. Each field is passed by ref to
        /// EnsureStoredCollectionMember whenever its public collection property is read, together
        /// with the Data collection it mirrors.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IAppointedFormula>> _appointedFormulaDataMember;
        private WeakReference<IStoredCollectionMember<IContractPropValue>> _conceptPropValueDataMember;
        private WeakReference<IStoredCollectionMember<IFormulaAppointer>> _formulaAppointerMember;
        private WeakReference<IStoredCollectionMember<IPropertyOwner>> _formulaOwnerMember;
        private WeakReference<IStoredCollectionMember<IOwnerFormula>> _ownerFormulaDataMember;
        private WeakReference<IStoredCollectionMember<IPropertyImplementation>> _propertyImplementationDataMember;
        private WeakReference<IStoredCollectionMember<ITableSettings>> _structureItemTableSettingsMember;
        private WeakReference<IStoredCollectionMember<ITableColumnDefinition>> _tableColumnDefinitionDataMember;
        private WeakReference<IStoredCollectionMember<IUniqueConceptPropertyValue>> _uniqueValuesMember;

        /// <summary>
        /// Calculated members are held strongly but created lazily by the private properties below
        /// through ??=, so each is built on first use or when SignAllDerived subscribes it. Each
        /// gets a derive delegate, a member name and a subscribe delegate. The flags whose public
        /// property has a setter also get a reverse-derive delegate.
        /// </summary>
        private ICalculatedMember<IMeasureUnit> _defaultMeasureUnitMember;
        private ICalculatedMember<string> _descriptionMember;
        private ICalculatedMember<bool> _isDefaultEnabledMember;
        private ICalculatedMember<bool> _isDefaultIfEmptyEnabledMember;
        private ICalculatedMember<bool> _isDefaultIfEmptyMember;
        private ICalculatedMember<bool> _isDisplayedForSelectionEnabledMember;
        private ICalculatedMember<bool> _isSetBeforeApplyingEnabledMember;
        private ICalculatedMember<bool> _isUsedInModelFamiliesDefaultEnabledMember;
        private ICalculatedMember<bool> _isDisplayedForSelectionMember;
        private ICalculatedMember<bool> _isDynamicEnabledMember;
        private ICalculatedMember<bool> _isDynamicMember;
        private ICalculatedMember<bool> _isHiddenEnabledMember;
        private ICalculatedMember<bool> _isHiddenMember;
        private ICalculatedMember<bool> _isIndexableEnabledMember;
        private ICalculatedMember<bool> _isIndexableMember;
        private ICalculatedMember<bool> _isMandatoryEnabledMember;
        private ICalculatedMember<bool> _isMandatoryMember;
        private ICalculatedMember<bool> _isReadOnlyMember;
        private ICalculatedMember<bool> _isSetBeforeApplyingMember;
        private ICalculatedMember<bool> _isUsedInModelFamiliesDefaultMember;
        private ICalculatedMember<bool> _isSpecialEnabledMember;
        private ICalculatedMember<bool> _isSpecialMember;
        private ICalculatedMember<bool> _isUniqueEnabledMember;
        private ICalculatedMember<bool> _isUniqueMember;
        private ICalculatedMember<bool> _isPublicMember;

        /// <inheritdoc />
        [SuppressMessage("ReSharper", "VirtualMemberCallInConstructor")]
        protected ContractPropertySource(IContractPropertySourceData data, ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            _membersFactory = _registry.CommonModelRegistry.MembersFactory;
            _singlePropertyValueOwnerBehavior = _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateSinglePropertyValueOwnerBehavior(this);
            _persistentPublisherBehavior = _registry.CommonModelRegistry.ModelObjectsFactory.CreatePersistentPublisherBehavior(this);
            _absoluteCodeableApiObjectBehavior = _registry.CommonModelRegistry.ModelObjectsFactory.CreateAbleToHaveAbsoluteCodeBehavior();
        }

        #region CalculatedMembers

        /// <summary>
        /// Lazy creation pattern shared by all calculated members: ??= builds the member only while
        /// the field is null, so later reads return the same instance. The arguments are the owner,
        /// the derive delegate, the member name and the subscribe delegate. DescriptionMember has
        /// no reverse delegate, so Description is read-only.
        /// </summary>
        private ICalculatedMember<string> DescriptionMember =>
            _descriptionMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveDescription,
                "Description",
                SubscribeDescription);

        private ICalculatedMember<bool> IsDefaultEnabledMember =>
            _isDefaultEnabledMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsDefaultEnabled,
                "IsDefaultEnabled",
                SubscribeIsDefaultEnabled);

        /// <summary>
        /// Unlike most other settable flags, IsUnique's reverse delegate does not call SetOption
        /// itself. It runs an async set or reset operation that receives SetIsUniqueDirectly as its
        /// setter.
        /// </summary>
        private ICalculatedMember<bool> IsUniqueMember =>
            _isUniqueMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsUnique,
                "IsUnique",
                SubscribeIsUnique,
                ReverseDeriveIsUnique);

        private ICalculatedMember<bool> IsUniqueEnabledMember =>
            _isUniqueEnabledMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsUniqueEnabled,
                "IsUniqueEnabled",
                SubscribeIsUniqueEnabled);

        /// <summary>
        /// IsDefaultIfEmpty's reverse delegate changes Options and also moves stored values between
        /// the default and the realizers. Setting this flag therefore has side effects beyond its
        /// own bit.
        /// </summary>
        private ICalculatedMember<bool> IsDefaultIfEmptyMember =>
            _isDefaultIfEmptyMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsDefaultIfEmpty,
                "IsDefaultIfEmpty",
                SubscribeIsDefaultIfEmpty,
                ReverseDeriveIsDefaultIfEmpty);

        private ICalculatedMember<bool> IsDefaultIfEmptyEnabledMember =>
            _isDefaultIfEmptyEnabledMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsDefaultIfEmptyEnabled,
                "IsDefaultIfEmptyEnabled",
                SubscribeIsDefaultIfEmptyEnabled);

        private ICalculatedMember<bool> IsDynamicMember =>
            _isDynamicMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsDynamic,
                "IsDynamic",
                SubscribeIsDynamic,
                ReverseDeriveIsDynamic);

        /// <summary>
        /// This member reads the factory through _registry.CommonModelRegistry.MembersFactory
        /// instead of _membersFactory. The constructor copied _membersFactory from that same
        /// property, so both paths reach the same factory.
        /// </summary>
        private ICalculatedMember<bool> IsDynamicEnabledMember =>
            _isDynamicEnabledMember ??= _registry.CommonModelRegistry.MembersFactory.CreateCalculatedMember(
                this,
                DeriveIsDynamicEnabled,
                "IsDynamicEnabled",
                SubscribeIsDynamicEnabled);

        private ICalculatedMember<bool> IsPublicMember =>
            _isPublicMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsPublic,
                "IsPublic",
                SubscribeIsPublic,
                ReverseDeriveIsPublic);

        /// <summary>
        /// The measure unit member is built by CreateCalculatedMemberWeakModelObject, whose
        /// parameter order differs from the other members: the subscribe delegate comes before the
        /// member name, and the reverse delegate comes last.
        /// </summary>
        private ICalculatedMember<IMeasureUnit> DefaultMeasureUnitMember =>
            _defaultMeasureUnitMember ??= _membersFactory.CreateCalculatedMemberWeakModelObject(
                this,
                DeriveDefaultMeasureUnit,
                SubscribeDefaultMeasureUnit,
                "DefaultMeasureUnit",
                ReverseDeriveDefaultMeasureUnit);

        /// <summary>
        /// IsDisplayedForSelection is settable only while IsDisplayedForSelectionEnabled holds, and
        /// that flag turns false once IsSetBeforeApplying is on. ReverseDeriveIsSetBeforeApplying
        /// relies on this order.
        /// </summary>
        private ICalculatedMember<bool> IsDisplayedForSelectionMember =>
            _isDisplayedForSelectionMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsDisplayedForSelection,
                "IsDisplayedForSelection",
                SubscribeIsDisplayedForSelection,
                ReverseDeriveIsDisplayedForSelection);

        private ICalculatedMember<bool> IsDisplayedForSelectionEnabledMember =>
            _isDisplayedForSelectionEnabledMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsDisplayedForSelectionEnabled,
                "IsDisplayedForSelectionEnabled",
                SubscribeIsDisplayedForSelectionEnabled);

        private ICalculatedMember<bool> IsSetBeforeApplyingEnabledMember =>
            _isSetBeforeApplyingEnabledMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsSetBeforeApplyingEnabled,
                "IsSetBeforeApplyingEnabled",
                SubscribeIsSetBeforeApplyingEnabled);

        private ICalculatedMember<bool> IsSetBeforeApplyingMember =>
            _isSetBeforeApplyingMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsSetBeforeApplying,
                "IsSetBeforeApplying",
                SubscribeIsSetBeforeApplying,
                ReverseDeriveIsSetBeforeApplying);

        private ICalculatedMember<bool> IsUsedInModelFamiliesDefaultMember =>
            _isUsedInModelFamiliesDefaultMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsUsedInModelFamiliesDefault,
                "IsUsedInModelFamiliesDefault",
                SubscribeIsUsedInModelFamiliesDefault,
                ReverseDeriveIsUsedInModelFamiliesDefault);

        private ICalculatedMember<bool> IsUsedInModelFamiliesDefaultEnabledMember =>
            _isUsedInModelFamiliesDefaultEnabledMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsUsedInModelFamiliesDefaultEnabled,
                "IsUsedInModelFamiliesDefaultEnabled",
                SubscribeIsUsedInModelFamiliesDefaultEnabled);

        private ICalculatedMember<bool> IsIndexableMember =>
            _isIndexableMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsIndexable,
                "IsIndexable",
                SubscribeIsIndexable,
                ReverseDeriveIsIndexable);

        private ICalculatedMember<bool> IsIndexableEnabledMember =>
            _isIndexableEnabledMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsIndexableEnabled,
                "IsIndexableEnabled",
                SubscribeIsIndexableEnabled);

        /// <summary>
        /// IsSpecial and IsHidden gate each other through their Enabled members: Special needs
        /// Hidden off, and Hidden needs Special off. At most one of them can be switched on through
        /// these members.
        /// </summary>
        private ICalculatedMember<bool> IsSpecialMember =>
            _isSpecialMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsSpecial,
                "IsSpecial",
                SubscribeIsSpecial,
                ReverseDeriveIsSpecial);

        private ICalculatedMember<bool> IsSpecialEnabledMember =>
            _isSpecialEnabledMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsSpecialEnabled,
                "IsSpecialEnabled",
                SubscribeIsSpecialEnabled);

        private ICalculatedMember<bool> IsHiddenMember =>
            _isHiddenMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsHidden,
                "IsHidden",
                SubscribeIsHidden,
                ReverseDeriveIsHidden);

        private ICalculatedMember<bool> IsHiddenEnabledMember =>
            _isHiddenEnabledMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsHiddenEnabled,
                "IsHiddenEnabled",
                SubscribeIsHiddenEnabled);

        private ICalculatedMember<bool> IsMandatoryMember =>
            _isMandatoryMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsMandatory,
                "IsMandatory",
                SubscribeIsMandatory,
                ReverseDeriveIsMandatory);

        private ICalculatedMember<bool> IsMandatoryEnabledMember =>
            _isMandatoryEnabledMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsMandatoryEnabled,
                "IsMandatoryEnabled",
                SubscribeIsMandatoryEnabled);

        private ICalculatedMember<bool> IsReadOnlyMember =>
            _isReadOnlyMember ??= _membersFactory.CreateCalculatedMember(
                this,
                DeriveIsReadOnly,
                "IsReadOnly",
                SubscribeIsReadOnly,
                ReverseDeriveIsReadOnly);

        #region AllFormulas

        /// <summary>
        /// Weak holder for the AllFormulas calculated collection, which
        /// EnsureCalculatedCollectionMember fills from DeriveAllFormulas and SubscribeAllFormulas.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<IFormula>> _allFormulasMember;

        #endregion

        #region AllNestedItems

        /// <summary>
        /// Weak holder for the NestedContractPropertySourceWrappers calculated collection, the
        /// union of the nested-item and containing-item relations.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<INestedContractPropertySourceWrapper>> _allNestedItemsMember;

        #endregion

        #endregion

        #region IAbleToHaveAbsoluteCode

        /// <inheritdoc/>
        public IContractPropertySourceData Data => (IContractPropertySourceData)base.Data;

        /// <inheritdoc/>
        public string AbsoluteCode
        {
            // Reads straight from Data with no caching, so the value seen is always what Data
            // currently stores.
            get => Data.AbsoluteCode;
            set
            {
                // The value is read back from Data after the write, so the comparison reflects
                // what Data actually kept. If the new code equals the old one, for example "A"
                // assigned while "A" is stored, no hash is computed and no persistent event is
                // raised.
                var old = AbsoluteCode;
                Data.AbsoluteCode = value;
                var newValue = AbsoluteCode;
                if (old != newValue)
                {
                    AfterSetValueAbsoluteCode(newValue);
                }
            }
        }

        /// <inheritdoc/>
        public void UpdateAbsoluteCode()
        {
            // Rebuilds the absolute code from the contract's code followed by the codes along the
            // property source path, picked by PropertySource.GetState(). The result is assigned
            // through the AbsoluteCode setter, so the hash and the persistent event follow only
            // when the code actually changes.
            var contractAbsoluteCode = Contract.AbsoluteCode;
            var propertySourceState = PropertySource.GetState();

            switch (propertySourceState)
            {
                // Plain property: the qualifiers are contract then definition. With a contract
                // code "C" and a definition code "D", AggregateCodeQualifiers receives ["C", "D"]
                // in that order.
                case PropertySourceState.SimpleProperty:
                    var defAbsoluteCode = PropertySource.Definition.AbsoluteCode;
                    AbsoluteCode = _absoluteCodeableApiObjectBehavior.AggregateCodeQualifiers(
                    [
                        contractAbsoluteCode,
                        defAbsoluteCode
                    ]);
                    break;
                // Link to a property of the source's own concept: the link definition end sits
                // between contract and definition. With codes C, L and D the list is ["C", "L",
                // "D"].
                case PropertySourceState.LinkToOwnProperty:
                    var linkDefAbsoluteCode = PropertySource.Definition.AbsoluteCode;
                    var linkDefEndAbsoluteCode = PropertySource.LinkDefinitionEnd.AbsoluteCode;
                    AbsoluteCode = _absoluteCodeableApiObjectBehavior.AggregateCodeQualifiers(
                    [
                        contractAbsoluteCode,
                        linkDefEndAbsoluteCode,
                        linkDefAbsoluteCode
                    ]);
                    break;

                // Link to another concept's property: the linked concept property source's own
                // absolute code takes the definition's place. With codes C, L and S the list is
                // ["C", "L", "S"], so this code depends on the linked source's code already being
                // computed.
                case PropertySourceState.LinkToConceptProperty:
                    var linkDefEnd2AbsoluteCode = PropertySource.LinkDefinitionEnd.AbsoluteCode;
                    var linkedConceptPropertySourceAbsoluteCode = PropertySource.LinkedConceptPropertySource.AbsoluteCode;
                    AbsoluteCode = _absoluteCodeableApiObjectBehavior.AggregateCodeQualifiers(
                    [
                        contractAbsoluteCode,
                        linkDefEnd2AbsoluteCode,
                        linkedConceptPropertySourceAbsoluteCode
                    ]);
                    break;

                // An Unknown state throws a ContractException, and any other value throws
                // ArgumentOutOfRangeException. In both cases AbsoluteCode is left as it was.
                case PropertySourceState.Unknown:
                    throw ContractException.IllegalConfiguration(StringResources.ConceptIllegalConfigurationException);

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion IAbleToHaveAbsoluteCode

        #region IAbleToHaveAbsoluteCodeApiObject

        #region ICompleteCreateable

        /// <inheritdoc/>
        public virtual void CompleteCreate()
        {
            // The code is computed before the name. If UpdateAbsoluteCode throws for an Unknown
            // state, TryRegenerateName is never reached and the object keeps its previous display
            // name.
            UpdateAbsoluteCode();
            TryRegenerateName();
        }

        #endregion ICompleteCreateable
        #region IPersistentPublisher
        /// <inheritdoc/>
        IPersistentPublisherData IPersistentPublisher.Data => Data;
        /// <inheritdoc/>
        public IModelCollection<IPersistentSubscriber> PersistentSubscribers => _membersFactory.EnsureStoredCollectionMember(ref _persistentSubscribersMember, Data.PersistentSubscribers, this).Collection;
        /// <inheritdoc/>
        public IPersistentSubscription EnsureRolePersistentSubscribers(IPersistentSubscriber obj)
        {
            // A null subscriber passes null Data down. Whatever relation Data returns is wrapped
            // by the common factory into a subscription model object.
            return _registry.CommonModelRegistry.ModelObjectsFactory.CreatePersistentSubscription(Data.EnsureRolePersistentSubscribers(obj?.Data));
        }

        /// <inheritdoc/>
        public IPersistentSubscription GetRolePersistentSubscribers(IPersistentSubscriber obj)
        {
            return _registry.CommonModelRegistry.ModelObjectsFactory.CreatePersistentSubscription(Data.GetRolePersistentSubscribers(obj?.Data));
        }

        /// <inheritdoc/>
        public bool RemoveRolePersistentSubscribers(IPersistentSubscriber obj)
        {
            // Returns Data's own result; this wrapper adds no event or check of its own.
            return Data.RemoveRolePersistentSubscribers(obj?.Data);
        }

        /// <summary>
        /// Weak holder for the PersistentSubscribers stored collection, refreshed through
        /// EnsureStoredCollectionMember on each read.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IPersistentSubscriber>> _persistentSubscribersMember;

        #region PersistentSubscriptionData
        /// <inheritdoc/>
        public IModelCollection<IPersistentSubscription> PersistentSubscriptionData => _membersFactory.EnsureStoredCollectionMember(ref _persistentSubscriptionDataMember, Data.PersistentSubscriptionData, this).Collection;

        #endregion

        private WeakReference<IStoredCollectionMember<IPersistentSubscription>> _persistentSubscriptionDataMember;

        #endregion
        #region IDisplayable
        /// <inheritdoc/>
        public void SetDisplayName(string newDisplayName)
        {
            // BeforeSetValueDisplayName runs before the assignment and throws when the name is
            // generated automatically, so Data.DisplayName is left untouched in that case. The
            // value is read back afterwards, and the persistent event fires only on a real change.
            var old = DisplayName;
            Data.DisplayName =
            BeforeSetValueDisplayName(newDisplayName);
            var newValue = DisplayName;
            if (old != newValue)
            {
                AfterSetValueDisplayName();
            }
        }


        #region Description
        /// <inheritdoc/>
        public string Description => DescriptionMember.Value;



        #endregion


        #region IsNameManuallySet

        /// <inheritdoc/>
        public bool IsNameManuallySet
        {
            get => Data.IsNameManuallySet;
            set
            {
                // Compare-then-notify setter. Only a real change calls
                // AfterSetValueIsNameManuallySet, which calls TryRegenerateName. Switching from
                // true to false immediately replaces the name with the generated one; switching to
                // true keeps the current name.
                var old = IsNameManuallySet;
                Data.IsNameManuallySet = value;
                var newValue = IsNameManuallySet;
                if (old != newValue)
                {
                    AfterSetValueIsNameManuallySet();
                }
            }
        }

        /// <inheritdoc />
        public void TryRegenerateName()
        {
            // A manually set name is never overwritten. The generated name is written through
            // SetDisplayNameSafe and not SetDisplayName, because SetDisplayName's guard throws
            // exactly in this case, when the name is not manual.
            if (IsNameManuallySet)
            {
                return;
            }

            var autoGeneratedName = GetAutoGeneratedNamePreview();
            SetDisplayNameSafe(autoGeneratedName);
        }

        #endregion
        #endregion
        #region IAbleToHaveConflict
        /// <inheritdoc />
        public IAbleToHaveConflictData AbleToHaveConflictData => this.Data;

        /// <inheritdoc />
        public bool IsThereConflict()
        {
            // A conflict exists only for automatically named items whose stored display name no
            // longer matches the name they would get now. A manually named item never reports one,
            // whatever its name.
            if (!IsNameManuallySet)
            {
                var autoGeneratedName = GetAutoGeneratedNamePreview();
                if (DisplayName != autoGeneratedName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <inheritdoc/>
        public string GetAutoGeneratedNamePreview()
        {
            // Linked sources are named from the link end. With a link end "Owner", a linked
            // concept "Pump" and a linked property source shown as "Power", the result is
            // "Owner.Pump.Power". Without a linked concept property source, the definition name
            // follows instead, as in "Owner.Length".
            if (PropertySource.LinkDefinitionEnd is not null)
            {
                var ps = PropertySource;
                var linkDefEndName = ps.LinkDefinitionEnd.Name;
                string defName;
                if (ps.LinkedConceptPropertySource is not null)
                {
                    var linkedConceptName = ps.LinkedConceptPropertySource.Concept.Name;
                    var linkedConceptPropertySourceName = ps.LinkedConceptPropertySource.DisplayName;
                    defName = linkedConceptName + "." + linkedConceptPropertySourceName;
                }
                else
                {
                    defName = ps.Definition.Name;
                }

                return linkDefEndName + "." + defName;
            }

            // Unlinked sources take the definition name. The result is null when PropertySource or
            // its Definition is null, and the TryRegenerateName path then stores a null display
            // name.
            return PropertySource?.Definition?.Name;
        }

        #endregion IAbleToHaveConflict
        #region IAbsoluteCodeableApiObject

        /// <inheritdoc/>
        public int AbsCodeHash
        {
            // Plain pass-through to Data. AfterSetValueAbsoluteCode normally writes it, and
            // assigning it here raises no event of its own.
            get => Data.AbsCodeHash;
            set => Data.AbsCodeHash = value;
        }

        #endregion IAbsoluteCodeableApiObject
        #endregion IAbleToHaveAbsoluteCodeApiObject

        #region IContractPropertySource
        /// <summary>
        /// Every read asks the model objects factory for a wrapper of Data.Contract and casts it to
        /// IContract. Methods that read Contract several times, such as BeforeSetValuePosition, go
        /// through the factory on each read.
        /// </summary>
        public IContract Contract => (IContract)_registry.ModelObjectsFactory.Create(Data.Contract);
        #region IPropertyQualifier
        #region ISinglePropertyValueOwner
        #region IPropertyValueOwner

        /// <summary>
        /// The same base Data object seen through the IPropertyQualifierData interface; the
        /// explicit implementation keeps the public Data typed as IContractPropertySourceData.
        /// </summary>
        IPropertyQualifierData IPropertyQualifier.Data => (IPropertyQualifierData)base.Data;

        #region Options
        /// <inheritdoc />
        public ContractPropertySourceOptions Options
        {
            // Raw bit flags stored in Data, read by every Derive method of the flag members. The
            // setter has no comparison or event here. Subscribers watch Options through
            // MemberProxy(this, nameof(Options)), and ProcessMemberChangedEvent forwards "Options"
            // changes.
            get => Data.Options;

            set => Data.Options = value;
        }

        #endregion Options

        #endregion IPropertyValueOwner
        #endregion ISinglePropertyValueOwner
        #endregion IPropertyQualifier
        #region IFormulaTargetQualifier
        #region AppointedFormulaData

        /// <inheritdoc />
        public IModelCollection<IAppointedFormula> AppointedFormulaData =>
            _membersFactory.EnsureStoredCollectionMember(
                ref _appointedFormulaDataMember, ((IFormulaTargetQualifierData)Data).AppointedFormulaData,
                this).Collection;

        #endregion AppointedFormulaData

        #region ConceptManager

        /// <inheritdoc />
        public IConceptManager ConceptManager
        {
            // The getter wraps Data.ConceptManager through the concepts factory. The setter stores
            // value?.Data, so assigning null clears the link; ReverseDeriveIsIndexable does
            // exactly that when indexing is turned off.
            get => _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConceptManager(Data.ConceptManager);

            set => Data.ConceptManager = value?.Data;
        }

        #endregion ConceptManager

        #region ContractPropValueData

        /// <inheritdoc />
        public IModelCollection<IContractPropValue> ContractPropValueData =>
            _membersFactory.EnsureStoredCollectionMember(
                ref _conceptPropValueDataMember, Data.ContractPropValueData,
                this).Collection;

        #endregion ContractPropValueData

        #region PropertySource

        /// <inheritdoc />
        public IPropertySource PropertySource
        {
            // The getter wraps Data.PropertySource through the search factory on every read.
            // Assigning null stores null, and several Subscribe methods then leave out their
            // definition publishers.
            get => _registry.SearchPackageRegistry.ModelObjectsFactory.CreatePropertySource(Data.PropertySource);

            set => Data.PropertySource = value?.Data;
        }

        #endregion PropertySource
        #endregion IFormulaTargetQualifier
        #region ISinglePropertyValueOwner
        #region IPropertyValueOwner

        /// <inheritdoc />
        public IModelCollection<IDirectPropValue> DirectPropValueData => _singlePropertyValueOwnerBehavior.DirectPropValueData;

        #endregion IPropertyValueOwner
        #endregion ISinglePropertyValueOwner
        #region IFormulaTargetQualifier
        #region FormulaAppointer

        /// <inheritdoc />
        public IModelCollection<IFormulaAppointer> FormulaAppointer =>
            _membersFactory.EnsureStoredCollectionMember(
                ref _formulaAppointerMember, ((IFormulaTargetQualifierData)Data).FormulaAppointer,
                this).Collection;

        #endregion FormulaAppointer

        #region AddAppointedFormula

        /// <inheritdoc />
        public IAppointedFormula AddAppointedFormula(IFormulaAppointer formulaAppointer, IFormula formula)
        {
            // The relation comes from EnsureRoleFormulaAppointer through the
            // IFormulaTargetQualifier view, and its Formula is then replaced with the given one.
            // The same relation object is returned for further use.
            var appointedFormula = ((IFormulaTargetQualifier) this).EnsureRoleFormulaAppointer(formulaAppointer);
            appointedFormula.Formula = formula;
            return appointedFormula;
        }

        #endregion AddAppointedFormula
        #region IFormulaAppointerProperty
        #region IDynamicOwnerRole
        #region EnsureRoleFormulaAppointer

        /// <inheritdoc />
        public IAppointedFormula EnsureRoleFormulaAppointer(IFormulaAppointer obj)
        {
            // A null appointer passes null Data down. The relation Data returns is wrapped by the
            // formulas factory as an appointed formula; GetRoleFormulaAppointer below wraps the
            // looked-up relation the same way.
            var relation = Data.EnsureRoleFormulaAppointer(obj?.Data);
            return _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateAppointedFormula(relation);
        }

        #endregion EnsureRoleFormulaAppointer

        #region GetRoleFormulaAppointer

        /// <inheritdoc />
        public IAppointedFormula GetRoleFormulaAppointer(IFormulaAppointer obj)
        {
            var relation = Data.GetRoleFormulaAppointer(obj?.Data);
            return _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateAppointedFormula(relation);
        }

        #endregion GetRoleFormulaAppointer

        #region RemoveRoleFormulaAppointer

        /// <inheritdoc />
        public bool RemoveRoleFormulaAppointer(IFormulaAppointer obj)
        {
            // Returns Data's result; the wrapper adds no bookkeeping of its own.
            return Data.RemoveRoleFormulaAppointer(obj?.Data);
        }

        #endregion RemoveRoleFormulaAppointer

        #endregion IDynamicOwnerRole
        #endregion IFormulaAppointerProperty
        #region IFormulaTargetProperty
        #region IDynamicOwnerRole
        #region FormulaOwner
        /// <inheritdoc />
        public IModelCollection<IPropertyOwner> FormulaOwner =>
            _membersFactory.EnsureStoredCollectionMember(
                ref _formulaOwnerMember,
                Data.FormulaOwner,
                this).Collection;

        #endregion FormulaOwner

        #region EnsureRoleFormulaOwner

        /// <inheritdoc />
        public IOwnerFormula EnsureRoleFormulaOwner(IPropertyOwner obj)
        {
            // Same ensure pattern for the formula-owner role: null passes null Data, and the
            // relation is wrapped as an owner formula by the formulas factory.
            var relation = Data.EnsureRoleFormulaOwner(obj?.Data);
            return _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateOwnerFormula(relation);
        }

        #endregion EnsureRoleFormulaOwner

        #region GetRoleFormulaOwner

        /// <inheritdoc />
        public IOwnerFormula GetRoleFormulaOwner(IPropertyOwner obj)
        {
            var relation = Data.GetRoleFormulaOwner(obj?.Data);
            return _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateOwnerFormula(relation);
        }

        #endregion GetRoleFormulaOwner

        #region RemoveRoleFormulaOwner

        /// <inheritdoc />
        public bool RemoveRoleFormulaOwner(IPropertyOwner obj)
        {
            // Removal is left entirely to Data.
            return Data.RemoveRoleFormulaOwner(obj?.Data);
        }

        #endregion RemoveRoleFormulaOwner

        #endregion IDynamicOwnerRole
        #region InnerMeasureUnit

        /// <inheritdoc />
        public IMeasureUnit InnerMeasureUnit
        {
            // The stored unit override. DeriveDefaultMeasureUnit treats null as "use the measure
            // entity's basic unit", and ReverseDeriveDefaultMeasureUnit stores null when the basic
            // unit is chosen.
            get => _registry.MeasurementsModelRegistry.ModelObjectsFactory.CreateMeasureUnit(Data.InnerMeasureUnit);

            set => Data.InnerMeasureUnit = value?.Data;
        }

        #endregion InnerMeasureUnit

        #region OwnerFormulaData

        /// <inheritdoc />
        public IModelCollection<IOwnerFormula> OwnerFormulaData =>
            _membersFactory.EnsureStoredCollectionMember(
                ref _ownerFormulaDataMember,
                Data.OwnerFormulaData,
                this).Collection;

        #endregion OwnerFormulaData

        #endregion IFormulaTargetProperty
        #region IPropertyValueOwner
        #region PropDef
        /// <inheritdoc />
        public IModelCollection<IPropertyDefinition> PropDef => _singlePropertyValueOwnerBehavior.PropDef;

        #endregion PropDef

        #region IDynamicOwnerRole
        #region EnsureRolePropDef

        /// <inheritdoc />
        public virtual IDirectPropValue EnsureRolePropDef(IPropertyDefinition obj)
        {
            // Virtual so derived sources can change how the relation is ensured. By default it
            // forwards to the single-property-value-owner behavior, as do the get and remove
            // methods below.
            return _singlePropertyValueOwnerBehavior.EnsureRolePropDef(obj);
        }

        #endregion EnsureRolePropDef

        #region GetRolePropDef

        /// <inheritdoc />
        public IDirectPropValue GetRolePropDef(IPropertyDefinition obj)
        {
            return _singlePropertyValueOwnerBehavior.GetRolePropDef(obj);
        }

        #endregion GetRolePropDef

        #region RemoveRolePropDef

        /// <inheritdoc />
        public bool RemoveRolePropDef(IPropertyDefinition obj)
        {
            return _singlePropertyValueOwnerBehavior.RemoveRolePropDef(obj);
        }

        #endregion RemoveRolePropDef
        #endregion IDynamicOwnerRole

        #endregion IPropertyValueOwner

        #region IPropertyValueOwnerImplementation
        #region IDynamicOwnerRole

        #region PropertyImplementationData

        /// <inheritdoc />
        public IModelCollection<IPropertyImplementation> PropertyImplementationData =>
            _membersFactory.EnsureStoredCollectionMember(
                ref _propertyImplementationDataMember, ((IPropertyQualifierData)Data).PropertyImplementationData,
                this).Collection;

        #endregion PropertyImplementationData
        #endregion IDynamicOwnerRole
        #endregion IPropertyValueOwnerImplementation

        #region IPropertyOwner
        #region PropValueOwner

        /// <summary>
        /// Weak holder for the PropValueOwner stored collection, which mirrors Data.PropValueOwner.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IPropertyOwner>> _propValueOwnerMember;

        /// <inheritdoc />
        public IModelCollection<IPropertyOwner> PropValueOwner =>
            _membersFactory.EnsureStoredCollectionMember(
                ref _propValueOwnerMember,
                Data.PropValueOwner,
                this).Collection;

        /// <inheritdoc />
        public IContractPropValue EnsureRolePropValueOwner(IPropertyOwner obj)
        {
            // Ensured and looked-up relations to owners are wrapped as contract property values by
            // the ownership factory. A null owner passes null Data down.
            return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateContractPropValue(Data.EnsureRolePropValueOwner(obj?.Data));
        }

        /// <inheritdoc />
        public IContractPropValue GetRolePropValueOwner(IPropertyOwner obj)
        {
            return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateContractPropValue(Data.GetRolePropValueOwner(obj?.Data));
        }

        /// <inheritdoc />
        public bool RemoveRolePropValueOwner(IPropertyOwner obj)
        {
            return Data.RemoveRolePropValueOwner(obj?.Data);
        }

        #endregion PropValueOwner
        #region PropValueOwnerImpl

        /// <summary>
        /// Weak holder for PropValueOwnerImpl, which mirrors the collection read through the
        /// IPropertyQualifierData view of Data.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IPropertyOwner>> _propValueOwnerImplMember;

        /// <inheritdoc />
        public IModelCollection<IPropertyOwner> PropValueOwnerImpl =>
            _membersFactory.EnsureStoredCollectionMember(
                ref _propValueOwnerImplMember,
                ((IPropertyQualifierData)Data).PropValueOwnerImpl,
                this).Collection;

        /// <inheritdoc />
        public IPropertyImplementation EnsureRolePropValueOwnerImpl(IPropertyOwner obj)
        {
            // The relation is read through the IPropertyQualifierData view and wrapped as a
            // property implementation; get and remove below use the same view.
            return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreatePropertyImplementation(
                ((IPropertyQualifierData)Data).EnsureRolePropValueOwnerImpl(obj?.Data));
        }

        /// <inheritdoc />
        public IPropertyImplementation GetRolePropValueOwnerImpl(IPropertyOwner obj)
        {
            return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreatePropertyImplementation(
                ((IPropertyQualifierData)Data).GetRolePropValueOwnerImpl(obj?.Data));
        }

        /// <inheritdoc />
        public bool RemoveRolePropValueOwnerImpl(IPropertyOwner obj)
        {
            return ((IPropertyQualifierData)Data).RemoveRolePropValueOwnerImpl(obj?.Data);
        }

        #endregion PropValueOwnerImpl
        #endregion IPropertyOwner
        #region IStructureItemQualifier
        #region IDynamicOwnerRole
        #region StructureItemTableSettings
        /// <inheritdoc/>
        public IModelCollection<ITableSettings> StructureItemTableSettings =>
            _membersFactory.EnsureStoredCollectionMember(
                ref _structureItemTableSettingsMember,
                ((IPropertyQualifierData)Data).StructureItemTableSettings,
                this).Collection;

        #endregion StructureItemTableSettings

        #region EnsureRoleStructureItemTableSettings
        /// <inheritdoc/>
        public ITableColumnDefinition EnsureRoleStructureItemTableSettings(ITableSettings obj)
        {
            // The relation for the table settings is wrapped as a table column definition. The
            // new-id step below relies on Data.IsCreated to tell a relation that was just created
            // from one that already existed.
            var result = _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateTableColumnDefinition(
                ((IPropertyQualifierData)Data).EnsureRoleStructureItemTableSettings(obj?.Data));
            // A column definition that was just created with an empty Guid gets a fresh
            // Guid.NewGuid(). One that already has an id, or that existed before, keeps it.
            if (result.Data.IsCreated && result.Data.Id == Guid.Empty)
            {
                result.Data.Id = Guid.NewGuid();
            }

            return result;
        }

        #endregion EnsureRoleStructureItemTableSettings

        #region GetRoleStructureItemTableSettings
        /// <inheritdoc/>
        public ITableColumnDefinition GetRoleStructureItemTableSettings(ITableSettings obj)
        {
            // Lookup only; unlike the ensure method it assigns no id.
            return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateTableColumnDefinition(
                ((IPropertyQualifierData)Data).GetRoleStructureItemTableSettings(obj?.Data));
        }

        #endregion GetRoleStructureItemTableSettings

        #region RemoveRoleStructureItemTableSettings
        /// <inheritdoc/>
        public bool RemoveRoleStructureItemTableSettings(ITableSettings obj)
        {
            return ((IPropertyQualifierData)Data).RemoveRoleStructureItemTableSettings(obj?.Data);
        }

        #endregion RemoveRoleStructureItemTableSettings
        #endregion IDynamicOwnerRole

        #region TableColumnDefinitionData

        /// <inheritdoc />
        public IModelCollection<ITableColumnDefinition> TableColumnDefinitionData =>
            _membersFactory.EnsureStoredCollectionMember(
                ref _tableColumnDefinitionDataMember, ((IPropertyQualifierData)Data).TableColumnDefinitionData,
                this).Collection;

        #endregion TableColumnDefinitionData

        #endregion IStructureItemQualifier
        #endregion IPropertyQualifier

        #region IUniqueValueOwner
        #region UniqueValues

        /// <inheritdoc />
        public IModelCollection<IUniqueConceptPropertyValue> UniqueValues =>
            _membersFactory.EnsureStoredCollectionMember(
                ref _uniqueValuesMember,
                Data.UniqueValues,
                this).Collection;

        #endregion UniqueValues

        #endregion IUniqueValueOwner

        #region INestedContractPropertySourceWrapperRelation

        /// <inheritdoc />
        public INestedContractPropertySourceWrapper EnsureRoleNestedItem(IContractPropertySource obj)
        {
            // obj must not be null, since obj.Data is read directly, unlike in the other role
            // methods. The relation is built by the general model objects factory and cast to
            // INestedContractPropertySourceWrapper. The other nested-item and containing-item
            // methods below follow the same rules.
            return (INestedContractPropertySourceWrapper)this._registry.ModelObjectsFactory.Create(Data.EnsureRoleNestedItem(obj.Data));
        }

        /// <inheritdoc />
        public INestedContractPropertySourceWrapper GetRoleNestedItem(IContractPropertySource obj)
        {
            return (INestedContractPropertySourceWrapper)this._registry.ModelObjectsFactory.Create(Data.GetRoleNestedItem(obj.Data));
        }

        /// <inheritdoc />
        public bool RemoveRoleNestedItem(IContractPropertySource obj)
        {
            // Removal is left to Data; obj must not be null here either.
            return Data.RemoveRoleNestedItem(obj.Data);
        }

        /// <inheritdoc />
        public INestedContractPropertySourceWrapper EnsureRoleContainingItem(IContractPropertySource obj)
        {
            return (INestedContractPropertySourceWrapper)this._registry.ModelObjectsFactory.Create(Data.EnsureRoleContainingItem(obj.Data));
        }

        /// <inheritdoc />
        public INestedContractPropertySourceWrapper GetRoleContainingItem(IContractPropertySource obj)
        {
            return (INestedContractPropertySourceWrapper)this._registry.ModelObjectsFactory.Create(Data.GetRoleContainingItem(obj.Data));
        }

        /// <inheritdoc />
        public bool RemoveRoleContainingItem(IContractPropertySource obj)
        {
            return Data.RemoveRoleContainingItem(obj.Data);
        }

        #region NestedContractPropertySourceWrapper

        /// <inheritdoc />
        public IModelCollection<INestedContractPropertySourceWrapper> NestedContractPropertySourceWrappers => this._membersFactory
                    .EnsureCalculatedCollectionMember(ref this._allNestedItemsMember, this, DeriveAllNestedItems, SubscribeAllNestedItems,
                    "NestedContractPropertySourceWrappers").Collection;

        /// <summary>
        /// Lists the same two Data collections that DeriveAllNestedItems reads, so a change to
        /// either relation is a reason for NestedContractPropertySourceWrappers to be derived
        /// again.
        /// </summary>
        private IList<IPublisher> SubscribeAllNestedItems()
        {
            return new List<IPublisher>
            {
                this.Data.NestedContractPropertySourceWrapperData_NestedItem,
                this.Data.NestedContractPropertySourceWrapperData_ContainingItem
            };
        }

        /// <summary>
        /// Union merges the two relation lists and drops data items present in both. With nested
        /// items {a, b} and containing items {b, c}, three wrappers result: a, b and c. Each data
        /// item is mapped through the ContractsPackageRegistry.
        /// </summary>
        private IEnumerable<INestedContractPropertySourceWrapper> DeriveAllNestedItems()
        {
            return this.Data.NestedContractPropertySourceWrapperData_NestedItem
                .Union(this.Data.NestedContractPropertySourceWrapperData_ContainingItem)
                .Select(t => this._registry.ContractsPackageRegistry.GetNestedContractPropertySourceWrapper(t));
        }

        #region NestedContractPropertySourceWrapper_NestedItem
        /// <inheritdoc />
        public IModelCollection<INestedContractPropertySourceWrapper> NestedContractPropertySourceWrappers_NestedItem => this._membersFactory
                    .EnsureStoredCollectionMember(ref this._nestedItemsMember, Data.NestedContractPropertySourceWrapperData_NestedItem, this,
                    "NestedContractPropertySourceWrappers_NestedItem").Collection;
        #endregion NestedContractPropertySourceWrapper_NestedItem

        #region NestedContractPropertySourceWrapper_ContainingItem
        /// <inheritdoc />
        public IModelCollection<INestedContractPropertySourceWrapper> NestedContractPropertySourceWrappers_ContainingItem => this._membersFactory
                    .EnsureStoredCollectionMember(ref this._containingItemsMember, Data.NestedContractPropertySourceWrapperData_ContainingItem, this,
                        "NestedContractPropertySourceWrappers_ContainingItem").Collection;
        #endregion NestedContractPropertySourceWrapper_ContainingItem

        /// <summary>
        /// Weak holders for the two single-role stored collections exposed next to the combined
        /// one.
        /// </summary>
        private WeakReference<IStoredCollectionMember<INestedContractPropertySourceWrapper>> _nestedItemsMember;
        private WeakReference<IStoredCollectionMember<INestedContractPropertySourceWrapper>> _containingItemsMember;
        #endregion NestedContractPropertySourceWrapper

        #region ContainingItem
        /// <summary>
        /// Weak holder for ContainingContractPropertySources, which mirrors Data.ContainingItem.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IContractPropertySource>> _containingContractPropertySourcesMember;

        /// <inheritdoc />
        public IModelCollection<IContractPropertySource> ContainingContractPropertySources => this._membersFactory
                    .EnsureStoredCollectionMember(ref this._containingContractPropertySourcesMember, Data.ContainingItem, this,
                        "ContainingContractPropertySources").Collection;

        #endregion ContainingItem

        #endregion INestedContractPropertySourceWrapperRelation

        #endregion IContractPropertySource

        #region ISetUniqueSupported

        /// <inheritdoc cref="IUniqueSupported"/>
        public void SetIsUniqueDirectly(bool value)
        {
            // Goes through SetOption, so setting true takes effect only when the definition's
            // available options contain Unique. It serves as the setter callback handed to the
            // async set and reset operations in ReverseDeriveIsUnique.
            SetOption(ContractPropertySourceOptions.Unique, value);
        }

        #endregion ISetUniqueSupported

        #region IMeasureable

        /// <inheritdoc />
        public IList<IPublisher> GetChangingMeasureUnitProgressPublishers()
        {
            // Returns each contract property value as a publisher; these are the same items
            // SetDefaultMeasureUnitForAllValues later walks.
            return ContractPropValueData.Cast<IPublisher>().ToList();
        }

        /// <inheritdoc />
        public void SetDefaultMeasureUnitForAllValues()
        {
            // Each value gets the current DefaultMeasureUnit and then emits one
            // AsyncOperationItemProcessedEvent. For n values, n events are emitted, one per
            // publisher returned by GetChangingMeasureUnitProgressPublishers.
            foreach (var propertyValueOwner in ContractPropValueData)
            {
                propertyValueOwner.MeasureUnit = DefaultMeasureUnit;
                propertyValueOwner.EmitEvent(new AsyncOperationItemProcessedEvent());
            }
        }

        #endregion IMeasureable

        #region IPropertyValueOwner
        #region GetPropertyValueOwners

        /// <inheritdoc />
        public IEnumerable<IPropertyOwner> GetPropertyValueOwners(ContractPropertySourceProperties options)
        {
            // Builds the owner list in three optional parts picked by flags in options. The
            // definition-based parts need PropertySource.Definition to be non-null; the linked
            // part does not. Duplicates are removed at the end.
            List<IPropertyOwner> result = [];
            var propertyDefinition = PropertySource.Definition;
            if (propertyDefinition != null)
            {
                var concept = Contract;
                var explicitlyAssignedDisplayedConceptsPropertyValueOwners = _registry.OwnershipPackageRegistry
                    .GetAssignedPropertyValueOwners(concept, propertyDefinition);
                // Default values count only while IsDefaultIfEmpty holds. They are the contract's
                // realizers minus those with an explicitly assigned value. With realizers {A, B,
                // C} and A assigned explicitly, this adds {B, C}.
                if (options.HasFlag(ContractPropertySourceProperties.DefaultValues) && IsDefaultIfEmpty)
                {
                    result.AddRange(concept.ContractRealizer
                        .Except(explicitlyAssignedDisplayedConceptsPropertyValueOwners));
                }

                // Explicit values are the owners returned by GetAssignedPropertyValueOwners. In
                // the example above, asking for both flags gives {B, C} and then {A}.
                if (options.HasFlag(ContractPropertySourceProperties.ExplicitValues))
                {
                    result.AddRange(
                        explicitlyAssignedDisplayedConceptsPropertyValueOwners);
                }
            }

            // Linked owners come from the abstract override, so each derived class decides what
            // this part contains.
            if (options.HasFlag(ContractPropertySourceProperties.LinkedValues))
            {
                result.AddRange(GetPropertyValueOwnersOverride());
            }

            // Distinct removes owners added by more than one part, for example an explicitly
            // assigned owner that the override also returns.
            return result.Distinct();
        }

        /// <summary>
        /// Получить владельцев значений свойств для концепта
        /// </summary>
        /// <returns>Владельцы значений свойств для концепта</returns>
        protected abstract IList<IPropertyOwner> GetPropertyValueOwnersOverride();

        #endregion GetPropertyValueOwners
        #region DisplayName

        /// <inheritdoc />
        public string DisplayName => Data.DisplayName;

        #endregion
        #region GetPropDef

        /// <inheritdoc />
        public IPropertyDefinition GetPropDef()
        {
            // Takes the definition of the last property source in the chain starting at
            // PropertySource, not of PropertySource itself. It returns null when PropertySource is
            // null.
            return PropertySource?.GetLastPropertySource().Definition;
        }

        #endregion GetPropDef
        #region IPropertyDefinitionSourceOwner
        #region DefaultPropertyValue
        #region lock
        #endregion lock

        /// <summary>
        /// Guards _defaultPropValueProperty, so lazy creation in the getter and definition
        /// replacement in SetAssignedPropValueProperty do not interleave.
        /// </summary>
        private readonly object _lockProp = new();

        #region DefaultPropertyValueProperty

        /// <summary>
        /// Cached direct property that computes the default value. It stays null until
        /// DefaultPropertyValueProperty is first read while the object is alive.
        /// </summary>
        private IDirectProperty _defaultPropValueProperty;

        /// <inheritdoc cref="IPropertyOwner"/>
        public virtual IDirectProperty DefaultPropertyValueProperty
        {
            get
            {
                lock (_lockProp)
                {
                    // A dead object gets null and nothing is created or cached, so a later read
                    // while alive can still create it.
                    if (!IsAlive)
                    {
                        return null;
                    }

                    if (_defaultPropValueProperty != null)
                    {
                        return _defaultPropValueProperty;
                    }

                    // Created once with the current GetPropDef() and the Default owner options,
                    // then evaluated immediately so the first caller gets a computed value. Later
                    // reads return the cached instance without evaluating again.
                    _defaultPropValueProperty =
                        _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateDirectProperty(this, GetPropDef(), OwnerPropertyOptions.Default);
                    ((IProperty)_defaultPropValueProperty).Evaluate();
                    return _defaultPropValueProperty;
                }
            }
        }

        #endregion

        /// <inheritdoc />
        public IPropertyValue DefaultPropertyValue => DefaultPropertyValueProperty.Value;

        /// <summary>
        /// Установить определение свойства из источника свойства
        /// для вычисления свойства значения свойства по умолчанию
        /// </summary>
        public void SetAssignedPropValueProperty()
        {
            // Does nothing until the property has been created. Otherwise it points the existing
            // property at the current GetPropDef() under the same lock as creation, instead of
            // building a new one.
            lock (_lockProp)
            {
                if (_defaultPropValueProperty == null)
                {
                    return;
                }

                _defaultPropValueProperty.Definition = GetPropDef();
            }
        }

        #endregion DefaultPropertyValue
        #endregion IPropertyDefinitionSourceOwner
        #region IUniqueValueOwner

        /// <inheritdoc />
        public virtual CoreObjectIdentifier UniqueValuesAreaKeyId => Identifier;

        /// <inheritdoc />
        public virtual IUniqueConceptPropertyValue CreateUniqueConceptPropertyValue(Guid signature,
            int hash, ITablePropertyValue tablePropertyValue)
        {
            // Forwards to the ownership registry with this as the owner of the new unique value.
            return _registry.OwnershipPackageRegistry.CreateUniqueConceptPropertyValue(this, signature, hash, tablePropertyValue);
        }

        #endregion IUniqueValueOwner
        #region ISinglePropertyValueOwner

        /// <inheritdoc />
        ICustomPropertyValueOwnerData IPropertyValueOwner.Data => Data;

        /// <inheritdoc />
        ISinglePropertyValueOwnerData ISinglePropertyValueOwner.Data => Data;

        /// <inheritdoc />
        public void OnPropertyValueChanged(IPropertyValue oldPropertyValue, IPropertyValue newPropertyValue, IContract concept, IPropertyDefinition propDef)
        {
            // While defaults fill empty values, realizers with no value, which showed the old
            // default, get it written so they keep it, and realizers holding the new value lose
            // it, as the default now gives it. The old default is written first, so realizers
            // emptied after it are not filled with the old value.
            if (IsDefaultIfEmpty)
            {
                // Example with the old default 5 and the new default 7. Realizer A has no stored
                // value and showed 5, so the first call writes 5 into it. Realizer B stores 7, so
                // the second call removes it. Realizer C stores 3 and is not touched by either
                // call.
                ReplaceStoredValuesInRealizers(null, oldPropertyValue);
                ReplaceStoredValuesInRealizers(newPropertyValue, null);
            }
        }

        /// <inheritdoc />
        public IPropertyValue AssignPropertyValue(IPropertyDefinition propertyDefinition, IContract contract, IPropertyValueProxy proxy)
        {
            // Forwards to the behavior seen as ICustomPropertyValueOwnerBehavior, the interface
            // that has the overload taking a definition, a contract and a proxy.
            return ((ICustomPropertyValueOwnerBehavior)_singlePropertyValueOwnerBehavior).AssignPropertyValue(propertyDefinition, contract, proxy);
        }

        /// <inheritdoc />
        public bool CanAssignPropertyValue()
        {
            // Assigning a value is allowed exactly when IsDefaultEnabled holds: the contract is
            // not persistent, the source is not unique and the definition is not a table
            // definition.
            return IsDefaultEnabled;
        }

        /// <inheritdoc />
        public void DeletePropertyValue()
        {
            _singlePropertyValueOwnerBehavior.DeletePropertyValue();
        }

        /// <inheritdoc />
        public void EnsurePropertyValue()
        {
            _singlePropertyValueOwnerBehavior.EnsurePropertyValue();
        }

        /// <inheritdoc />
        public IPropertyDefinition GetPropertyDefinition()
        {
            return GetPropDef();
        }

        /// <inheritdoc />
        public void AssignPropertyValue(IPropertyValueCommon proxy)
        {
            _singlePropertyValueOwnerBehavior.AssignPropertyValue(proxy);
        }

        #endregion ISinglePropertyValueOwner
        #endregion ICustomPropertyValueOwner
        #region ICustomizableConceptStructureItem
        #region IsDisplayedForSelection
        /// <inheritdoc />
        public bool IsDisplayedForSelection
        {
            // Reads and writes go through the calculated member. A write reaches
            // ReverseDeriveIsDisplayedForSelection, which leaves Options alone while
            // IsDisplayedForSelectionEnabled is false.
            get => IsDisplayedForSelectionMember.Value;

            set => IsDisplayedForSelectionMember.Value = value;
        }

        #endregion IsDisplayedForSelection

        #region IsDisplayedForSelectionEnabled
        /// <inheritdoc />
        public virtual bool IsDisplayedForSelectionEnabled => IsDisplayedForSelectionEnabledMember.Value;

        #endregion IsDisplayedForSelectionEnabled

        #region IsSetBeforeApplying
        /// <inheritdoc />
        public bool IsSetBeforeApplying
        {
            get => IsSetBeforeApplyingMember.Value;

            set => IsSetBeforeApplyingMember.Value = value;
        }

        #endregion IsSetBeforeApplying

        #region IsSetBeforeApplyingEnabled
        /// <inheritdoc />
        public virtual bool IsSetBeforeApplyingEnabled => IsSetBeforeApplyingEnabledMember.Value;

        #endregion IsSetBeforeApplyingEnabled

        #region IsUsedInModelFamiliesDefault
        /// <inheritdoc />
        public bool IsUsedInModelFamiliesDefault
        {
            get => IsUsedInModelFamiliesDefaultMember.Value;

            set => IsUsedInModelFamiliesDefaultMember.Value = value;
        }

        #endregion IsUsedInModelFamiliesDefault

        #region IsUsedInModelFamiliesDefaultEnabled

        /// <inheritdoc />
        public virtual bool IsUsedInModelFamiliesDefaultEnabled => IsUsedInModelFamiliesDefaultEnabledMember.Value;

        #endregion IsUsedInModelFamiliesDefaultEnabled
        #endregion ICustomizableConceptStructureItem

        #region ICustomizableConceptStructureItemInternal
        #region IIsIndexable
        #region IsIndexable
        /// <inheritdoc />
        public bool IsIndexable
        {
            get => IsIndexableMember.Value;
            set => IsIndexableMember.Value = value;
        }

        #endregion IsIndexable
        #region IsIndexableEnabled

        /// <inheritdoc />
        public bool IsIndexableEnabled => IsIndexableEnabledMember.Value;

        #endregion IsIndexableEnabled
        #endregion IIsIndexable
        #region IIsSpecial
        #region IsSpecial
        /// <inheritdoc />
        public bool IsSpecial
        {
            get => IsSpecialMember.Value;
            set => IsSpecialMember.Value = value;
        }

        #endregion IsSpecial
        #region IsSpecialEnabled

        /// <inheritdoc />
        public virtual bool IsSpecialEnabled => IsSpecialEnabledMember.Value;

        #endregion IsSpecialEnabled
        #endregion IIsSpecial
        #region IIsHidden
        #region IsHidden
        /// <inheritdoc />
        public bool IsHidden
        {
            get => IsHiddenMember.Value;
            set => IsHiddenMember.Value = value;
        }

        #endregion IsHidden
        #region IsHiddenEnabled

        /// <inheritdoc />
        public bool IsHiddenEnabled => IsHiddenEnabledMember.Value;

        #endregion IsHiddenEnabled
        #endregion IIsHidden
        #region IIsMandatory
        /// <inheritdoc />
        public bool IsMandatory
        {
            get => IsMandatoryMember.Value;
            set => IsMandatoryMember.Value = value;
        }

        /// <inheritdoc />
        public bool IsMandatoryEnabled => IsMandatoryEnabledMember.Value;

        #endregion IIsMandatory
        #region IIsReadOnly
        public bool IsReadOnly
        {
            get => IsReadOnlyMember.Value;
            set => IsReadOnlyMember.Value = value;
        }

        /// <summary>
        /// Always true, so ReverseDeriveIsReadOnly never refuses and the ReadOnly bit is limited
        /// only by the available options in SetOption.
        /// </summary>
        public bool IsReadOnlyEnabled => true;

        #endregion IIsReadOnly
        #region IIsPublic
        #region IsPublic
        /// <inheritdoc />
        public bool IsPublic
        {
            get => IsPublicMember.Value;
            set => IsPublicMember.Value = value;
        }

        #endregion IsPublic

        #region IsPublicEnabled

        /// <inheritdoc />
        public bool IsPublicEnabled => true;

        #endregion IsPublicEnabled

        #endregion IIsPublic
        #endregion ICustomizableConceptStructureItemInternal

        #region IContractPropertySourceInternal
        #region Position
        /// <inheritdoc />
        public int Position
        {
            get => Data.Position;
            set
            {
                // A value equal to the current position returns early, so the contract is not
                // asked to move anything.
                var oldValue = Position;

                if (oldValue == value)
                {
                    return;
                }

                // Data.Position receives what BeforeSetValuePosition returns. If the contract
                // refuses the move, that is the old value, and the position stays the same.
                Data.Position =
                BeforeSetValuePosition(oldValue, value);
            }
        }

        /// <inheritdoc />
        public void SetPositionDirectly(int position)
        {
            // Writes the position with no move and no renumbering. It is the path to use when the
            // contract itself assigns positions.
            Data.Position = position;
        }

        private int BeforeSetValuePosition(int oldValue, int value)
        {
            // The contract's property source collection is read and discarded before the move is
            // requested.
            _ = Contract.ContractPropertySources;
            // A null result from CustomizedPropertySourceMove means the move was refused, and the
            // old position is returned unchanged. For example, moving from 2 to 5 is refused, so
            // the position stays 2.
            if (Contract.CustomizedPropertySourceMove(oldValue, value) == null)
            {
                return oldValue;
            }

            // After an accepted move, the contract renumbers its property sources with this one as
            // the moved item, and the new value is returned.
            Contract.RecalculateContractPropertySourcesPositions(this, false);
            return value;
        }

        #endregion Position

        #region Methods
        /// <inheritdoc />
        public virtual void PrepareDelete()
        {
            // Asks the contract to renumber its property sources with the deletion flag set, so
            // the gap this source leaves can be closed before it goes.
            Contract.RecalculateContractPropertySourcesPositions(this, true);
        }
        #endregion Methods
        #region IsDefaultEnabled
        /// <inheritdoc />
        public bool IsDefaultEnabled => IsDefaultEnabledMember.Value;

        #endregion IsDefaultEnabled

        #region IsUnique
        /// <inheritdoc />
        public bool IsUnique
        {
            get => IsUniqueMember.Value;

            set => IsUniqueMember.Value = value;
        }

        #endregion IsUnique

        #region IsUniqueEnabled
        /// <inheritdoc />
        public bool IsUniqueEnabled => IsUniqueEnabledMember.Value;

        #endregion IsUniqueEnabled

        #region SetOption

        /// <inheritdoc />
        public void SetOption(ContractPropertySourceOptions option, bool value)
        {
            // Setting a bit needs the bit to be among the definition's available options; clearing
            // it is always allowed. With only Mandatory available, SetOption(Unique, true) leaves
            // Options unchanged, while SetOption(Unique, false) clears Unique even if it was set.
            if (value)
            {
                var availableOptions = GetAvailableOptions();
                // HasFlag requires every bit of option to be available. A combined option with one
                // missing bit is not set at all.
                if (availableOptions.HasFlag(option))
                {
                    this.Options |= option;
                }
            }
            else
            {
                this.Options &= ~option;
            }
        }

        #endregion SetOption


        #region IsDefaultIfEmpty
        /// <inheritdoc />
        public bool IsDefaultIfEmpty
        {
            get => IsDefaultIfEmptyMember.Value;

            set => IsDefaultIfEmptyMember.Value = value;
        }

        #region IsDefaultIfEmptyEnabled
        /// <inheritdoc />
        public bool IsDefaultIfEmptyEnabled => IsDefaultIfEmptyEnabledMember.Value;

        #endregion IsDefaultIfEmptyEnabled

        #endregion IsDefaultIfEmpty

        #region IsDynamic

        #region IsDynamic
        /// <inheritdoc />
        public bool IsDynamic
        {
            get => IsDynamicMember.Value;
            set => IsDynamicMember.Value = value;
        }

        #endregion IsDynamic
        #region IsDynamicEnabled

        /// <inheritdoc />
        public bool IsDynamicEnabled => IsDynamicEnabledMember.Value;

        #endregion IsDynamicEnabled

        #endregion IsDynamic

        #region IsLinked
        /// <inheritdoc />
        public bool IsLinked => PropertySource?.IsLinked ?? false;
        #endregion IsLinked

        #region ConceptPropertySourceData

        #region DefaultMeasureUnit
        /// <inheritdoc />
        public IMeasureUnit DefaultMeasureUnit
        {
            get => DefaultMeasureUnitMember.Value;

            set => DefaultMeasureUnitMember.Value = value;
        }

        #endregion DefaultMeasureUnit

        #endregion ConceptPropertySourceData

        #endregion IContractPropertySourceInternal
        #region IFormulaTargetQualifier
        #region Methods

        public IAppointedFormula GetAppointedFormula(IFormulaAppointer formulaAppointer)
        {
            // Looks up the relation for the appointer through the IFormulaTargetQualifier view and
            // wraps it like GetRoleFormulaAppointer does.
            return ((IFormulaTargetQualifier)this).GetRoleFormulaAppointer(formulaAppointer);
        }

        IFormulaTargetQualifierData IFormulaTargetQualifier.Data => Data;

        /// <summary>
        /// Calculated, read-only collection of the distinct non-null formulas from both formula
        /// relations, sorted by name.
        /// </summary>
        public IModelCollection<IFormula> AllFormulas => _membersFactory.EnsureCalculatedCollectionMember(
            ref _allFormulasMember,
            this,
            DeriveAllFormulas,
            SubscribeAllFormulas,
            "AllFormulas").Collection;

        private IEnumerable<IFormula> DeriveAllFormulas()
        {
            // Sorting by Name is why SubscribeAllFormulas also watches each formula's Name:
            // renaming a formula can change the order.
            return GetAllFormulas().OrderBy(t => t.Name);
        }
        private IList<IPublisher> SubscribeAllFormulas()
        {
            // Publishers are the two relation collections plus one Name proxy for each formula
            // present when the subscription is built. A formula added later is covered once the
            // relation collections report the change.
            var result = new List<IPublisher> { AppointedFormulaData, OwnerFormulaData };
            result.AddRange(GetAllFormulas().Select(t => new MemberProxy(t, "Name")));
            return result;
        }

        private IEnumerable<IFormula> GetAllFormulas()
        {
            // Union and Distinct remove a formula reachable through both relations, and null
            // formulas are dropped. With appointed {f1, null} and owner {f1, f2}, the result is
            // {f1, f2}.
            return (AppointedFormulaData.Select(t => t.Formula)
                .Union(OwnerFormulaData.Select(t => t.Formula)))
                .Where(t => t != null).Distinct();
        }

        #endregion Methods

        #endregion IFormulaTargetQualifier

        #region ICoreObjectRetriever

        /// <inheritdoc />
        public override void SignAllDerived()
        {
            // Calls SubscribeValue on every calculated member of this class, all twenty-five of
            // them. This also creates any member not yet built by its lazy property.
            base.SignAllDerived();
            DescriptionMember.SubscribeValue();
            IsDefaultEnabledMember.SubscribeValue();
            DefaultMeasureUnitMember.SubscribeValue();
            IsDefaultIfEmptyMember.SubscribeValue();
            IsDefaultIfEmptyEnabledMember.SubscribeValue();
            IsDisplayedForSelectionMember.SubscribeValue();
            IsDisplayedForSelectionEnabledMember.SubscribeValue();
            IsSetBeforeApplyingMember.SubscribeValue();
            IsSetBeforeApplyingEnabledMember.SubscribeValue();
            IsUsedInModelFamiliesDefaultMember.SubscribeValue();
            IsUsedInModelFamiliesDefaultEnabledMember.SubscribeValue();
            IsDynamicMember.SubscribeValue();
            IsDynamicEnabledMember.SubscribeValue();
            IsPublicMember.SubscribeValue();
            IsUniqueMember.SubscribeValue();
            IsUniqueEnabledMember.SubscribeValue();
            IsIndexableMember.SubscribeValue();
            IsIndexableEnabledMember.SubscribeValue();
            IsSpecialMember.SubscribeValue();
            IsSpecialEnabledMember.SubscribeValue();
            IsHiddenMember.SubscribeValue();
            IsHiddenEnabledMember.SubscribeValue();
            IsReadOnlyMember.SubscribeValue();
            IsMandatoryMember.SubscribeValue();
            IsMandatoryEnabledMember.SubscribeValue();
        }
        #endregion ICoreObjectRetriever

        #region IContractPropertySourceInternal

        #region IsUnique
        /// <summary>
        /// Производный признак значения свойства, которое применено,
        /// уникально ли свойство
        /// </summary>
        /// <returns>Ok</returns>
        public virtual bool DeriveIsUnique()
        {
            // Unique and DefaultIfEmpty cancel each other. With Options = Unique | DefaultIfEmpty,
            // both IsUnique and IsDefaultIfEmpty derive as false, even though both bits are
            // stored.
            return Options.HasFlag(ContractPropertySourceOptions.Unique) &&
                !Options.HasFlag(ContractPropertySourceOptions.DefaultIfEmpty);
        }

        /// <summary>
        /// Подписка
        /// </summary>
        /// <returns>Ok</returns>
        public virtual IPublisher SubscribeIsUnique()
        {
            // IsUnique depends only on Options, so one proxy on that member is enough.
            return new MemberProxy(this, nameof(Options));
        }

        #endregion IsUnique
        #region IsDefaultIfEmpty
        #region IsDefaultIfEmpty

        /// <summary>
        /// Производный признак того, что при пустом значении будет использовано значение по умолчанию
        /// </summary>
        /// <returns>Ok</returns>
        public virtual bool DeriveIsDefaultIfEmpty()
        {
            // DefaultIfEmpty counts only without Unique and Dynamic. With Options = DefaultIfEmpty
            // | Dynamic, IsDefaultIfEmpty is false.
            return
                Options.HasFlag(ContractPropertySourceOptions
                    .DefaultIfEmpty)
                && !Options.HasFlag(ContractPropertySourceOptions.Unique)
                && !Options.HasFlag(ContractPropertySourceOptions.Dynamic)
                ;
        }

        /// <summary>
        /// Подписка
        /// </summary>
        /// <returns>Ok</returns>
        public virtual IList<IPublisher> SubscribeIsDefaultIfEmpty()
        {
            // Besides Options, the PropDef collection is listed as a publisher, so a change to it
            // is also a reason to derive the flag again.
            return new List<IPublisher>
            {
                PropDef, new MemberProxy(this, nameof(Options))
            };
        }

        #endregion IsDefaultIfEmpty
        #endregion IsDefaultIfEmpty

        #region IsMandatory
        /// <summary>
        /// Производный признак того, что свойство является обязательным для заполнения
        /// </summary>
        /// <returns>Ok</returns>
        public virtual bool DeriveIsMandatory()
        {
            // Mandatory is read straight from its bit; no other option cancels it.
            return Options.HasFlag(ContractPropertySourceOptions.Mandatory);
        }

        /// <summary>
        /// Подписка
        /// </summary>
        /// <returns>Ok</returns>
        public virtual IPublisher SubscribeIsMandatory()
        {
            return new MemberProxy(this, nameof(Options));
        }
        #endregion IsMandatory
        private void AfterSetValueDisplayName()
        {
            // Raises a persistent change event named after DisplayName; both the checked setter
            // and the unchecked one end here.
            _persistentPublisherBehavior.RaisePersistentEvent(new PersistentPropertyChangedEventArgs(nameof(DisplayName)));
        }

        #region Description

        private string DeriveDescription()
        {
            // The description is borrowed from the property source, and it is null when there is
            // no source.
            return PropertySource?.Description;
        }

        private IList<IPublisher> SubscribeDescription()
        {
            // The source's own Description member is watched only if a source exists when the
            // subscription is built; the PropertySource proxy covers a later change of the source.
            var result = new List<IPublisher> { new MemberProxy(this, nameof(PropertySource)) };
            if (PropertySource != null)
            {
                result.Add(new MemberProxy(PropertySource, nameof(Description)));
            }

            return result;
        }

        #endregion Description

        #region IAbleToHaveConflict
        private void SetDisplayNameSafe(string newValue)
        {
            // Same compare-then-notify steps as SetDisplayName but without
            // BeforeSetValueDisplayName, so it also works while the name is generated
            // automatically.
            var oldValue = this.DisplayName;
            Data.DisplayName = newValue;
            if (oldValue != newValue)
            {
                AfterSetValueDisplayName();
            }
        }
        #endregion IAbleToHaveConflict
        #region IsNameManuallySet

        private void AfterSetValueIsNameManuallySet()
        {
            // Turning manual naming off must bring back the generated name at once;
            // TryRegenerateName does nothing if the flag was turned on.
            TryRegenerateName();
        }

        private string BeforeSetValueDisplayName(string value)
        {
            // Manual renaming is refused while names are generated automatically;
            // IsNameManuallySet has to be set to true first.
            if (!IsNameManuallySet)
            {
                throw new CannotSetNameManuallyException(StringResources.CannotSetNameManuallyException);
            }

            return value;
        }

        #endregion IsNameManuallySet

        #region IAbleToHaveAbsoluteCode

        private void AfterSetValueAbsoluteCode(string value)
        {
            // The hash is a 32-bit FNV-1a of the UTF-8 bytes of the new code, or of null when the
            // code is null. It is stored before the persistent event is raised, so readers
            // reacting to the event see the matching hash.
            AbsCodeHash = Fnv1A.ComputeHash32(value != null ? Encoding.UTF8.GetBytes(value) : null);
            _persistentPublisherBehavior.RaisePersistentEvent(new PersistentPropertyChangedEventArgs(nameof(AbsoluteCode)));
        }

        #endregion IAbleToHaveAbsoluteCode


        #region IsDefaultEnabled

        /// <summary>
        /// Производный признак применения свойства по умолчанию
        /// </summary>
        /// <returns>Ok</returns>
        protected virtual bool DeriveIsDefaultEnabled()
        {
            // Default values are allowed only for non-persistent contracts, non-unique sources and
            // non-table definitions. A unique source in a transient contract therefore has
            // IsDefaultEnabled false.
            return Contract.StorageType != CoreObjectStorageType.Persistent &&
                !IsUnique && !(GetPropDef() is ITablePropertyDefinition);
        }

        /// <summary>
        /// Подписка
        /// </summary>
        /// <returns>Ok</returns>
        protected virtual IList<IPublisher> SubscribeIsDefaultEnabled()
        {
            // Watches IsUnique and, when a source exists, its Definition, the two inputs besides
            // the contract's storage type.
            var result = new List<IPublisher> { new MemberProxy(this, nameof(IsUnique)) };
            if (PropertySource != null)
            {
                result.Add(new MemberProxy(PropertySource, nameof(PropertySource.Definition)));
            }

            return result;
        }

        #endregion IsDefaultEnabled

        #region IsUnique
        /// <summary>
        /// Свойства доступные для подписки
        /// </summary>
        /// <returns>Ok</returns>
        protected virtual ContractPropertySourceOptions GetAvailableOptions()
        {
            // The option mask that SetOption checks before setting a bit comes from the definition
            // found by GetPropDef, so changing the definition can change which bits may be set.
            return GetPropDef().AvailableConceptPropertySourceOptions;
        }

        #region IsUnique

        protected virtual bool ReverseDeriveIsUnique(bool value)
        {
            // Refused with false while IsUniqueEnabled is false. Otherwise an async set or reset
            // operation is created and executed, with a getter reading IsUnique and
            // SetIsUniqueDirectly as the setter, and true is returned.
            if (!IsUniqueEnabled)
            {
                return false;
            }

            if (value)
            {
                _registry.ContractsPackageRegistry.CreateSetIsUniquePropertyAsyncOperation(this, () => IsUnique, SetIsUniqueDirectly)
                    .Execute();
            }
            else
            {
                _registry.ContractsPackageRegistry.CreateResetIsUniquePropertyAsyncOperation(this, () => IsUnique,
                    SetIsUniqueDirectly).Execute();
            }

            return true;
        }

        /// <summary>
        /// Производный признак возможности объявления источника свойства концепта уникальным
        /// </summary>
        /// <returns>Ok</returns>
        protected virtual bool DeriveIsUniqueEnabled()
        {
            // Uniqueness needs an unlinked source with no link definition end, no active
            // default-if-empty and a non-table definition. A source with a link definition end is
            // never unique-enabled.
            return PropertySource != null &&
                PropertySource.LinkDefinitionEnd == null
                && !IsDefaultIfEmpty &&
                !(GetPropDef() is ITablePropertyDefinition);
        }

        /// <summary>
        /// Подписка
        /// </summary>
        /// <returns>Ok</returns>
        protected virtual IList<IPublisher> SubscribeIsUniqueEnabled()
        {
            // Watches IsDefaultIfEmpty and, when a source exists, its Definition and
            // LinkDefinitionEnd, matching the inputs of DeriveIsUniqueEnabled.
            var result = new List<IPublisher> { new MemberProxy(this, nameof(IsDefaultIfEmpty)) };
            if (PropertySource != null)
            {
                result.Add(new MemberProxy(PropertySource, nameof(PropertySource.Definition)));
                result.Add(new MemberProxy(PropertySource, nameof(PropertySource.LinkDefinitionEnd)));
            }

            return result;
        }

        #endregion IsUnique

        #endregion IsUnique
        #region IsDefaultEnabled
        #region IsDefaultIfEmpty

        private bool ReverseDeriveIsDefaultIfEmpty(bool value)
        {
            // Refused with false while IsDefaultIfEmptyEnabled is false. In that case neither
            // Options nor any realizer value is touched.
            if (!IsDefaultIfEmptyEnabled)
            {
                return false;
            }

            // The option is changed before values are moved, so realizers and readers already see
            // the new state. When the flag is turned on realizers holding the default value are
            // cleared, as the default now fills them; when it is turned off the default is written
            // to realizers that have no value, so they keep showing it.
            SetOption(ContractPropertySourceOptions.DefaultIfEmpty, value);
            if (value)
            {
                // Example with the default 10: a realizer storing 10 loses its stored value, while
                // a realizer storing 3 keeps it. Turning the flag off instead writes 10 into every
                // realizer that has no stored value.
                ReplaceStoredValuesInRealizers(DefaultPropertyValue, null);
            }
            else
            {
                ReplaceStoredValuesInRealizers(null, DefaultPropertyValue);
            }

            return true;
        }

        /// <summary>
        /// Получить владельцев значений свойства из сущностей наследников
        /// </summary>
        /// <returns>Владельцев значений свойства из сущностей наследников</returns>
        protected virtual Dictionary<IContractPropertySource, IList<IPropertyOwner>>
            GetAllRealizers()
        {
            // The base version returns one entry: this source mapped to the contract's realizers.
            // Overrides can add entries for more sources, and ReplaceStoredValuesInRealizers
            // processes each entry alike.
            var sourceRealizers = Contract.ContractRealizer;
            return new Dictionary<IContractPropertySource, IList<IPropertyOwner>>
            {
                {
                    this, sourceRealizers.ToList()
                }
            };
        }


        private void ReplaceStoredValuesInRealizers(IPropertyValue oldPropertyValue, IPropertyValue newPropertyValue)
        {
            // Replaces oldPropertyValue with newPropertyValue in every listed realizer. Null on
            // either side means "no stored value", so null to V fills empty realizers and V to
            // null empties realizers that hold V.
            foreach (var (contractPropertySource, realizerPropertyOwners) in GetAllRealizers())
            {
                // Заменим все производные значения для всех реализаторов этого свойства концепта.
                foreach (var realizerPropertyOwner in realizerPropertyOwners)
                {
                    // Если значение этого реализатора отличается от старого, его не нужно обрабатывать
                    if (!Equals(((IAssignedPropValue)realizerPropertyOwner.GetRoleContractPropertySource(contractPropertySource))?.PropertyValue, oldPropertyValue))
                    {
                        continue;
                    }
                    // A missing relation yields a null value after the cast and ?., so an old
                    // value of null matches exactly the realizers with no stored value for this
                    // source.
                    if (newPropertyValue is null)
                    {
                        realizerPropertyOwner.RemoveRoleContractPropertySource(contractPropertySource);
                    }
                    else
                    {
                        // Присвоим новое (скопированное) IPropertyValue для объекта значения свойства этого реализатора
                        realizerPropertyOwner
                            .GetProperty(contractPropertySource, true)
                            .Assign(newPropertyValue, (newPropertyValue as IDoublePropertyValue)?.MeasureUnit);
                    }
                }
            }
        }

        /// <summary>
        /// Производный признак возможности вычисления свойства по умолчанию для значений свойства источника этого свойства концепта
        /// </summary>
        /// <returns>Ok</returns>
        private bool DeriveIsDefaultIfEmptyEnabled()
        {
            // Default-if-empty is allowed only for non-persistent contracts, when defaults are
            // enabled, the source is not dynamic, the definition is not a table definition and a
            // default value exists. This reads DefaultPropertyValue, so deriving the flag can
            // create and evaluate the default property.
            return Contract.StorageType != CoreObjectStorageType.Persistent && IsDefaultEnabled && !IsDynamic && !(GetPropDef() is ITablePropertyDefinition)
                && DefaultPropertyValue != null;
        }

        /// <summary>
        /// Подписка
        /// </summary>
        /// <returns>Ok</returns>
        private IList<IPublisher> SubscribeIsDefaultIfEmptyEnabled()
        {
            // The default property itself is listed as a publisher, so a change to the default
            // value is also a reason to derive the flag again. Building this list also creates the
            // default property through its lazy getter.
            var result = new List<IPublisher>
            {
                new MemberProxy(this, nameof(IsDynamic)), new MemberProxy(this, nameof(IsDefaultEnabled)), DefaultPropertyValueProperty
            };

            if (PropertySource != null)
            {
                result.Add(new MemberProxy(PropertySource, nameof(PropertySource.Definition)));
            }

            return result;
        }

        #endregion IsDefaultIfEmpty

        #region IsMandatory
        /// <summary>
        /// Производный признак возможности установки свойства концепта обязательным для заполнения
        /// </summary>
        /// <returns>Ok</returns>
        protected virtual bool DeriveIsMandatoryEnabled()
        {
            // Mandatory is allowed for every definition that is not a table definition.
            return !(this.GetPropDef() is ITablePropertyDefinition);
        }

        private bool ReverseDeriveIsMandatory(bool value)
        {
            // Refused with false for table definitions; otherwise the bit goes through SetOption
            // and true is returned.
            if (!IsMandatoryEnabled)
            {
                return false;
            }

            SetOption(ContractPropertySourceOptions.Mandatory, value);
            return true;
        }

        /// <summary>
        /// Подписка
        /// </summary>
        /// <returns>Ok</returns>
        protected virtual IList<IPublisher> SubscribeIsMandatoryEnabled()
        {
            // Only the source's Definition matters; with no source the list is empty.
            var result = new List<IPublisher>();
            if (this.PropertySource != null)
            {
                result.Add(new MemberProxy(this.PropertySource, nameof(this.PropertySource.Definition)));
            }

            return result;
        }

        #endregion IsMandatory
        #region IsReadOnly
        private bool DeriveIsReadOnly()
        {
            // ReadOnly is read straight from its bit.
            return this.Options.HasFlag(ContractPropertySourceOptions.ReadOnly);
        }
        private bool ReverseDeriveIsReadOnly(bool value)
        {
            // IsReadOnlyEnabled is always true, so this guard never refuses, and only SetOption's
            // available-options check applies.
            if (!this.IsReadOnlyEnabled)
            {
                return false;
            }
            this.SetOption(ContractPropertySourceOptions.ReadOnly, value);
            return true;
        }

        private IPublisher SubscribeIsReadOnly()
        {
            return new MemberProxy(this, nameof(Options));
        }
        #endregion IsReadOnly
        #region IsDynamic

        #region IsDynamic

        /// <summary>
        /// Dynamic and Public are plain bit reads, with no other bit cancelling them.
        /// </summary>
        private bool DeriveIsDynamic() => Options.HasFlag(ContractPropertySourceOptions.Dynamic);

        private bool DeriveIsPublic()
        {
            return Options.HasFlag(ContractPropertySourceOptions.Public);
        }

        private IPublisher SubscribeIsDynamic()
        {
            return new MemberProxy(this, nameof(Options));
        }

        private List<IPublisher> SubscribeIsDynamicEnabled()
        {
            // IsDynamicEnabled depends only on IsDefaultIfEmpty, so that is the only publisher.
            return
            [
                new MemberProxy(this, nameof(IsDefaultIfEmpty))
            ];
        }

        private bool ReverseDeriveIsDynamic(bool value)
        {
            // Refused with false while IsDefaultIfEmpty holds. Once Dynamic is set,
            // DeriveIsDefaultIfEmpty turns false in turn.
            if (!IsDynamicEnabled)
            {
                return false;
            }

            SetOption(ContractPropertySourceOptions.Dynamic, value);
            return true;
        }

        private bool DeriveIsDynamicEnabled()
        {
            // Dynamic and default-if-empty exclude each other: Dynamic can be changed only while
            // default-if-empty is off.
            return
                !IsDefaultIfEmpty;
        }

        #endregion IsDynamic

        #region IsPublic
        private IPublisher SubscribeIsPublic()
        {
            return new MemberProxy(this, nameof(Options));
        }

        private bool ReverseDeriveIsPublic(bool value)
        {
            // IsPublicEnabled is always true, so only SetOption's available-options check can stop
            // the change.
            if (!IsPublicEnabled)
            {
                return false;
            }

            SetOption(ContractPropertySourceOptions.Public, value);
            return true;
        }
        #endregion IsPublic

        #endregion IsDynamic
        #region DefaultMeasureUnit

        /// <summary>
        /// Производный признак единицы измерения значений свойства этого источника свойства концепта
        /// </summary>
        /// <returns>Ok</returns>
        protected virtual IMeasureUnit DeriveDefaultMeasureUnit()
        {
            // Only double definitions have a unit; any other definition gives null.
            if (!(this.PropertySource.Definition is IDoublePropertyDefinition measureablePropertyDefinition))
            {
                return null;
            }

            var basicUnit = measureablePropertyDefinition.MeasureEntity.BasicUnit;
            var innerMeasureUnit = this.InnerMeasureUnit;
            if (innerMeasureUnit != null)
            {
                // The stored override is kept only while it belongs to the definition's current
                // measure entity, compared by reference.
                if (!ReferenceEquals(
                    innerMeasureUnit.MeasureEntity,
                    measureablePropertyDefinition.MeasureEntity))
                {
                    // Приведение настроек для свойства здесь, т.к.
                    // нельзя менять другие свойства из вычислений этого свойства.

                    // Если свойства источника определение теперь другое,
                    // то это значение фактически не доступно, очищаем его.
                    this.InnerMeasureUnit = null;
                    return basicUnit;
                }

                // The override is valid and returned; with no override, the basic unit is returned
                // below.
                return this.InnerMeasureUnit;
            }

            return basicUnit;
        }

        /// <summary>
        /// Подписка
        /// </summary>
        /// <returns>Ok</returns>
        protected virtual IList<IPublisher> SubscribeDefaultMeasureUnit()
        {
            // Only a double definition's MeasureEntity is watched, and for any other definition
            // the list is empty.
            return this.PropertySource?.Definition is not IDoublePropertyDefinition measureablePropertyDefinition
                ? [] : new List<IPublisher>
                {
                    new MemberProxy(measureablePropertyDefinition, nameof(IDoublePropertyDefinition.MeasureEntity))
                };
        }

        /// <summary>
        /// Вычислить обратно единицу измерения значений свойства этого источника свойства концепта
        /// </summary>
        /// <param name="value">Значение для установки</param>
        /// <returns>Ok</returns>
        protected virtual bool ReverseDeriveDefaultMeasureUnit(IMeasureUnit value)
        {
            // Null is refused for double definitions, which always need a unit. For other
            // definitions null clears the override and succeeds.
            if (value == null)
            {
                if (this.PropertySource.Definition is IDoublePropertyDefinition)
                {
                    return false;
                }

                this.InnerMeasureUnit = null;
                return true;
            }

            // Assigning a unit to a source whose definition is not a double definition throws a
            // ContractException that carries the definition name.
            if (this.PropertySource.Definition is not IDoublePropertyDefinition measurable)
            {
                throw new ContractException(
                    string.Format(
                        Properties.StringResources.ContractPropertySourceNotMeasurableException,
                        this.PropertySource.Definition.Name));
            }

            var measureEntity = measurable.MeasureEntity;
            // The unit's measure entity must be the definition's entity, compared by reference.
            // For example, a unit of mass on a length property throws with both entity names.
            if (!ReferenceEquals(value.MeasureEntity, measureEntity))
            {
                throw new ContractException(string.Format(
                    StringResources.ContractPropertySourceUnitMeasurementIncompatible, value.MeasureEntity.Name,
                    measureEntity.Name));
            }

            // The basic unit is stored as null, so DeriveDefaultMeasureUnit falls back to it. With
            // the basic unit metre, choosing metre stores null and choosing millimetre stores
            // millimetre.
            var realValue = !ReferenceEquals(value, measureEntity.BasicUnit) ? value : null;
            InnerMeasureUnit = realValue;

            // update existing values
            var exsistingPropVal = DirectPropValueData.FirstOrDefault();
            // Only the first direct property value is updated, and only if it holds a double
            // value. Both the relation and the value get the stored unit, including null for the
            // basic unit.
            if (exsistingPropVal?.PropertyValue is IDoublePropertyValue doublePropVal)
            {
                exsistingPropVal.MeasureUnit = realValue;
                doublePropVal.MeasureUnit = realValue;
            }

            return true;
        }
        #endregion DefaultMeasureUnit

        #region IsDisplayedForSelection

        private bool DeriveIsDisplayedForSelection()
        {
            // DisplayedForSelection is read straight from its bit.
            return this.Options.HasFlag(ContractPropertySourceOptions.DisplayedForSelection);
        }

        /// <summary>
        /// Подписка
        /// </summary>
        /// <returns>Ok</returns>
        private IPublisher SubscribeIsDisplayedForSelection()
        {
            return new MemberProxy(this, nameof(this.Options));
        }

        private bool ReverseDeriveIsDisplayedForSelection(bool value)
        {
            // Refused with false while IsSetBeforeApplying is on or the definition is a table
            // definition.
            if (!this.IsDisplayedForSelectionEnabled)
            {
                return false;
            }
            this.SetOption(ContractPropertySourceOptions.DisplayedForSelection, value);
            return true;
        }

        #region IsDisplayedForSelectionEnabled

        private bool DeriveIsDisplayedForSelectionEnabled()
        {
            // Displayed-for-selection can be changed only while set-before-applying is off,
            // because turning set-before-applying on forces it to true.
            return !IsSetBeforeApplying && !(GetPropDef() is ITablePropertyDefinition);
        }

        private bool DeriveIsSetBeforeApplyingEnabled()
        {
            // Set-before-applying is allowed for every definition that is not a table definition.
            return !(this.GetPropDef() is ITablePropertyDefinition);
        }

        /// <summary>
        /// Подписка на изменения производного
        /// свойства для контроля возможности свойства отображения
        /// </summary>
        /// <returns>Publisher</returns>
        private IList<IPublisher> SubscribeIsDisplayedForSelectionEnabled()
        {
            // Watches IsSetBeforeApplying and, when a source exists, its Definition.
            var result = new List<IPublisher> { new MemberProxy(this, nameof(this.IsSetBeforeApplying)) };
            if (this.PropertySource != null)
            {
                result.Add(new MemberProxy(this.PropertySource, nameof(this.PropertySource.Definition)));
            }

            return result;
        }

        /// <summary>
        /// Подписка на изменения свойств,
        /// от которых нужно рассчитывать производное свойство IsSetBeforeApplyingEnabled
        /// </summary>
        /// <returns>Publisher</returns>
        private IList<IPublisher> SubscribeIsSetBeforeApplyingEnabled()
        {
            // Only the source's Definition matters; with no source the list is empty.
            var result = new List<IPublisher>();
            if (this.PropertySource != null)
            {
                result.Add(new MemberProxy(this.PropertySource, nameof(this.PropertySource.Definition)));
            }

            return result;
        }

        #endregion IsDisplayedForSelectionEnabled

        #endregion IsDisplayedForSelection
        #region IsSetBeforeApplying

        private bool DeriveIsSetBeforeApplying()
        {
            // SetBeforeApplying is read straight from its bit.
            return Options.HasFlag(ContractPropertySourceOptions.SetBeforeApplying);
        }

        private IPublisher SubscribeIsSetBeforeApplying()
        {
            return new MemberProxy(this, nameof(Options));
        }

        private bool ReverseDeriveIsSetBeforeApplying(bool value)
        {
            // Refused with false for table definitions.
            if (!IsSetBeforeApplyingEnabled)
            {
                return false;
            }

            // DisplayedForSelection is set before the SetBeforeApplying bit, because once that bit
            // is on, IsDisplayedForSelectionEnabled turns false and the display flag could no
            // longer be changed. Turning the option off leaves DisplayedForSelection as it is.
            if (value)
            {
                IsDisplayedForSelection = true;
            }

            SetOption(ContractPropertySourceOptions.SetBeforeApplying, value);
            return true;
        }

        #endregion IsSetBeforeApplying
        #region IsUsedInModelFamiliesDefault

        #region IsUsedInModelFamiliesDefault
        public virtual bool DeriveIsUsedInModelFamiliesDefault()
        {
            // UsedInModelFamiliesDefault is read straight from its bit.
            return this.Options.HasFlag(ContractPropertySourceOptions.UsedInModelFamiliesDefault);
        }

        public virtual IPublisher SubscribeIsUsedInModelFamiliesDefault()
        {
            return new MemberProxy(this, nameof(this.Options));
        }

        private bool ReverseDeriveIsUsedInModelFamiliesDefault(bool value)
        {
            // Refused with false unless the definition offers the option, is not a table
            // definition and the source is not linked.
            if (!this.IsUsedInModelFamiliesDefaultEnabled)
            {
                return false;
            }
            this.SetOption(ContractPropertySourceOptions.UsedInModelFamiliesDefault, value);
            return true;
        }

        #endregion IsUsedInModelFamiliesDefault

        #region IsUsedInModelFamiliesDefaultEnabled
        protected virtual bool DeriveIsUsedInModelFamiliesDefaultEnabled()
        {
            // Needs a definition that lists the option as available, is not a table definition,
            // and a source that is not linked. A linked source never gets this flag enabled.
            var propertyDefinition = this.GetPropDef();
            return propertyDefinition != null &&
                   propertyDefinition.AvailableConceptPropertySourceOptions.HasFlag(ContractPropertySourceOptions
                       .UsedInModelFamiliesDefault)
                   && !(propertyDefinition is ITablePropertyDefinition) && !this.PropertySource.IsLinked;
        }

        /// <summary>
        /// Подписка
        /// </summary>
        /// <returns>Ok</returns>
        protected virtual IList<IPublisher> SubscribeIsUsedInModelFamiliesDefaultEnabled()
        {
            // Watches the source's Definition when a source exists, and nothing otherwise.
            var result = new List<IPublisher>();
            if (this.PropertySource != null)
            {
                result.Add(new MemberProxy(this.PropertySource, nameof(this.PropertySource.Definition)));
            }

            return result;
        }

        #endregion IsUsedInModelFamiliesDefaultEnabled

        #endregion IsUsedInModelFamiliesDefault
        #region IsIndexable


        #region IsFulltextIndex
        /// <summary>
        /// Производный признак возможности полнотекстового индексирования значений свойства
        /// </summary>
        /// <returns>Bool</returns>
        private bool DeriveIsIndexableEnabled()
        {
            // Full-text indexing needs a definition that offers FullTextSearch and is not a table
            // definition; with no definition it is false.
            var propDef = this.GetPropDef();
            return propDef != null
                   && propDef.AvailableConceptPropertySourceOptions.HasFlag(ContractPropertySourceOptions.FullTextSearch)
                   && !(propDef is ITablePropertyDefinition);
        }

        private bool DeriveIsIndexable()
        {
            // The indexable flag is stored as the FullTextSearch bit.
            return this.Options.HasFlag(ContractPropertySourceOptions.FullTextSearch);
        }

        /// <summary>
        /// Вычислить обратное производное свойство, "Is Full Text Search"
        /// </summary>
        /// <param name="value">Значение для установки</param>
        /// <returns>Ok</returns>
        private bool ReverseDeriveIsIndexable(bool value)
        {
            // Refused with false when indexing is not available for the definition.
            if (!this.IsIndexableEnabled)
            {
                return false;
            }
            // The bit is changed first, and then the concept manager is linked to the registry's
            // manager or cleared, following the requested value and not whether SetOption actually
            // changed the bit.
            this.SetOption(ContractPropertySourceOptions.FullTextSearch, value);

            // Установка флага в true через Options не вызывает выставление ConceptManager.
            this.ConceptManager = value ? _registry.ConceptsPackageRegistry.ConceptManager : null;
            return true;
        }

        /// <summary>
        /// Подписка
        /// </summary>
        /// <returns>Ok</returns>
        private IList<IPublisher> SubscribeIsIndexableEnabled()
        {
            // With no source, nothing is watched. Otherwise both LinkDefinitionEnd and Definition
            // are watched.
            var result = new List<IPublisher>();
            if (this.PropertySource == null)
            {
                return result;
            }

            result.Add(new MemberProxy(this.PropertySource, nameof(this.PropertySource.LinkDefinitionEnd)));
            result.Add(new MemberProxy(this.PropertySource, nameof(this.PropertySource.Definition)));
            return result;
        }

        /// <summary>
        /// Подписка
        /// </summary>
        /// <returns>Ok</returns>
        private IPublisher SubscribeIsIndexable()
        {
            return new MemberProxy(this, nameof(Options));
        }

        #endregion IsFulltextIndex
        #endregion IsIndexable
        #region IsSpecial
        private bool DeriveIsSpecialEnabled()
        {
            // Special needs an image definition and Hidden to be off.
            return this.PropertySource.Definition is IImagePropertyDefinition && !this.IsHidden;
        }

        private bool DeriveIsSpecial()
        {
            return this.Options.HasFlag(ContractPropertySourceOptions.Special);
        }

        private bool ReverseDeriveIsSpecial(bool value)
        {
            // Refused with false for non-image definitions or while the source is hidden.
            if (!this.IsSpecialEnabled)
            {
                return false;
            }
            this.SetOption(ContractPropertySourceOptions.Special, value);
            return true;
        }

        /// <summary>
        /// Подписка
        /// </summary>
        /// <returns>Ok</returns>
        private IList<IPublisher> SubscribeIsSpecialEnabled()
        {
            // Watches IsHidden and, when a source exists, its Definition.
            var result = new List<IPublisher> { new MemberProxy(this, nameof(this.IsHidden)) };
            if (this.PropertySource != null)
            {
                result.Add(new MemberProxy(this.PropertySource, nameof(this.PropertySource.Definition)));
            }

            return result;
        }

        private IPublisher SubscribeIsSpecial()
        {
            return new MemberProxy(this, nameof(Options));
        }
        #endregion IsSpecial
        #region IsHidden
        /// <summary>
        /// Производный признак возможности скрытия свойства источника свойства концепта
        /// </summary>
        /// <returns>Ok</returns>
        private bool DeriveIsHiddenEnabled()
        {
            // Hidden can be changed only while Special is off.
            return !this.IsSpecial;
        }

        private bool DeriveIsHidden()
        {
            return this.Options.HasFlag(ContractPropertySourceOptions.Hidden);
        }

        private bool ReverseDeriveIsHidden(bool value)
        {
            // Refused with false while the source is special.
            if (!this.IsHiddenEnabled)
            {
                return false;
            }
            this.SetOption(ContractPropertySourceOptions.Hidden, value);
            return true;
        }

        /// <summary>
        /// Подписка
        /// </summary>
        /// <returns>Ok</returns>
        private IPublisher SubscribeIsHiddenEnabled()
        {
            // IsHiddenEnabled depends only on IsSpecial.
            return new MemberProxy(this, nameof(this.IsSpecial));
        }

        private IPublisher SubscribeIsHidden()
        {
            return new MemberProxy(this, nameof(Options));
        }

        #endregion IsHidden
        
        #endregion
        #endregion IContractPropertySourceInternal

        #region ModelObject

        /// <inheritdoc />
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            // The base class handles the change first. The listed names are then forwarded as
            // property change notifications; a "Contract" change is reported under the name
            // "Concept", and other names get only the base handling.
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case "DisplayName":
                    OnPropertyChanged("DisplayName");
                    return;
                case "AbsoluteCode":
                    OnPropertyChanged("AbsoluteCode");
                    return;
                case "AbsCodeHash":
                    OnPropertyChanged("AbsCodeHash");
                    return;
                case "Position":
                    OnPropertyChanged("Position");
                    return;
                case "Contract":
                    OnPropertyChanged("Concept");
                    return;
                case "InnerMeasureUnit":
                    OnPropertyChanged("InnerMeasureUnit");
                    return;
                case "Options":
                    OnPropertyChanged("Options");
                    return;
                // The last case ends with break instead of return; the switch ends there either
                // way, so the effect is the same.
                case "IsNameManuallySet":
                    OnPropertyChanged("IsNameManuallySet");
                    break;
            }
        }

        #endregion ModelObject

        #region IDeleteable

        /// <inheritdoc />
        public void Delete()
        {
            // Deletion is handed to the data object's PrivateDelete; position renumbering is done
            // separately by PrepareDelete.
            this.Data.PrivateDelete();
        }

        #endregion IDeleteable
    }
}
