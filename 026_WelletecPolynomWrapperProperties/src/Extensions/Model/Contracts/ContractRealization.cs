/*
 * Wraps an IContractRealizationData record as a model object and exposes its options, realized
 * contract, realizer (Conceptual) and cloned/origin implementation collections through registry
 * factories. Two lazily built calculated members drive OwnPropertyValues. The enabled flag depends
 * on the contract's storage type, liveness and whether OriginImpl has entries. The value mirrors
 * the OwnPropertyValues option bit, and its setter flips that bit and re-clones property values
 * through ChangeOwnPropertyValues. CalculateRight subscribes to the realizer's data, so that a
 * RightChangedEvent resets this object's right and raises its own right-changed notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts
{
    public class ContractRealization : ModelObject, IContractRealization
    {
        readonly IMembersFactory _collectionWrappersFactory;
        readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// Collection members are created on first access by EnsureStoredCollectionMember and held
        /// only weakly through these references.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IContractRealization>> _clonedImplMember;
        private WeakReference<IStoredCollectionMember<IConceptClonedImpl>> _conceptClonedImplDataMember;
        private WeakReference<IStoredCollectionMember<IContractRealization>> _originImplMember;
        /// <summary>
        /// Created once by ResubscribeForRightMustBeChanged; later calls only replace its
        /// publishers.
        /// </summary>
        private MemberEventHandler _subscriber;
        /// <summary>
        /// Both calculated members are built on first use by the properties below.
        /// </summary>
        private ICalculatedMember<bool> _ownPropertyValuesMember;
        private ICalculatedMember<bool> _ownPropertyValuesEnabledMember;

        private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

        /// <inheritdoc/>
        public ContractRealization(IContractRealizationData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            _collectionWrappersFactory = _registry.CommonModelRegistry.MembersFactory;
        }

        /// <inheritdoc/>
        public new IContractRealizationData Data => (IContractRealizationData)base.Data;

        /// <inheritdoc/>
        public void ChangeOwnPropertyValues()
        {
            var conceptual = Conceptual;
            // With own values on, each linked contract property gets its value cloned from the
            // origin implementation into the realizer's qualifier.
            if (HasOwnPropertyValues())
            {
                foreach (var contractPropertySource in Contract.GetLinkedContractPropertySources())
                {
                    var rolePropertyQualifier = conceptual.GetRolePropertyQualifier(contractPropertySource);
                    // A missing qualifier, or one with no origin, skips that property.
                    var originImpl = rolePropertyQualifier?.OriginImpl;
                    if (originImpl != null)
                    {
                        originImpl.CloneLinkedPropertyValue(rolePropertyQualifier);
                    }
                }
            }
            // This bulk clone from every origin's contract runs whether or not the flag is set.
            foreach (var originImpl in OriginImpl)
            {
                conceptual.ClonePropertyValues(originImpl.Contract);
            }
        }

        /// <inheritdoc/>
        public bool HasOwnPropertyValues()
        {
            return Options.HasFlag(ConceptImplementationOptions.OwnPropertyValues);
        }
        /// <inheritdoc/>
        public ConceptImplementationOptions Options
        {
            get => Data.Options;
            set => Data.Options = value;
        }

        /// <summary>
        /// The subscription list (Options and IsAlive) triggers re-derivation, and the
        /// reverse-derive delegate handles writes to OwnPropertyValues.
        /// </summary>
        ICalculatedMember<bool> OwnPropertyValuesMember => _ownPropertyValuesMember ??= MembersFactory.CreateCalculatedMember<bool>(this,
               DeriveOwnPropertyValues,
               nameof(OwnPropertyValues),
               SubscribeOwnPropertyValues,
               ReverseDeriveOwnPropertyValues);
        /// <inheritdoc/>
        public bool OwnPropertyValues { get => OwnPropertyValuesMember.Value; set => OwnPropertyValuesMember.Value = value; } 

        /// <summary>
        /// Read-only: no reverse-derive delegate, and it is re-derived when the OriginImpl
        /// collection publishes a change.
        /// </summary>
        ICalculatedMember<bool> OwnPropertyValuesEnabledMember => _ownPropertyValuesEnabledMember ??= MembersFactory.CreateCalculatedMember<bool>(this,
               DeriveOwnPropertyValuesEnabled,
               nameof(OwnPropertyValuesEnabled),
               SubscribeOwnPropertyValuesEnabled);
        /// <inheritdoc/>
        public bool OwnPropertyValuesEnabled => OwnPropertyValuesEnabledMember.Value;

        /// <inheritdoc/>
        public IContract Contract => (IContract)_registry.ConceptsPackageRegistry.ModelObjectsFactory.Create(Data.RealizedContract);

        /// <inheritdoc/>
        public IModelCollection<IContractRealization> ClonedImpl => _collectionWrappersFactory.EnsureStoredCollectionMember(ref _clonedImplMember, Data.ClonedImpl, this).Collection;

        /// <inheritdoc/>
        public IConceptClonedImpl EnsureRoleClonedImpl(IContractRealization obj) => _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConceptClonedImpl(Data.EnsureRoleClonedImpl(obj?.Data));

        /// <inheritdoc/>
        public IConceptClonedImpl GetRoleClonedImpl(IContractRealization obj) => _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConceptClonedImpl(Data.GetRoleClonedImpl(obj?.Data));

        /// <inheritdoc/>
        public bool RemoveRoleClonedImpl(IContractRealization obj) => Data.RemoveRoleClonedImpl(obj?.Data);

        /// <inheritdoc/>
        public IPropertyOwner Conceptual { get => (IPropertyOwner)_registry.ModelObjectsFactory.Create(Data.ContractRealizer); set => Data.ContractRealizer = value?.Data; }

        /// <inheritdoc/>
        public IModelCollection<IContractRealization> OriginImpl => _collectionWrappersFactory.EnsureStoredCollectionMember(ref _originImplMember, Data.OriginImpl, this).Collection;

        /// <inheritdoc/>
        public IConceptClonedImpl EnsureRoleOriginImpl(IContractRealization obj) => _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConceptClonedImpl(Data.EnsureRoleOriginImpl(obj?.Data));

        /// <inheritdoc/>
        public IConceptClonedImpl GetRoleOriginImpl(IContractRealization obj) => _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConceptClonedImpl(Data.GetRoleOriginImpl(obj?.Data));

        /// <inheritdoc/>
        public bool RemoveRoleOriginImpl(IContractRealization obj) => Data.RemoveRoleOriginImpl(obj?.Data);

        /// <inheritdoc/>
        public void Delete()
        {
            Data.PrivateDelete();
        }

        /// <inheritdoc/>
        public Right? CalculateRight()
        {
            // Subscribing before the read keeps the subscription pointed at the current realizer's
            // data.
            ResubscribeForRightMustBeChanged();
            if (Conceptual.IsAlive)
            {
                return Conceptual.Data.Right;
            }
            // A realizer that is not alive yields this fixed fallback right instead of reading its
            // data.
            return new Right(true, true, false);
        }

        private bool DeriveOwnPropertyValuesEnabled()
        {
            // A transient contract or a dead object disables the option outright. Otherwise it is
            // enabled only when at least one origin implementation exists.
            if(Contract.StorageType == CoreObjectStorageType.Transient || !IsAlive)
            {
                return false;
            }
            return OriginImpl.Any();
        }

        private bool DeriveOwnPropertyValues() => HasOwnPropertyValues();

        /// <summary>
        /// Returns whether the write was applied. A disabled option rejects any write and leaves
        /// Options untouched.
        /// </summary>
        private bool ReverseDeriveOwnPropertyValues(bool value)
        {
            if (!OwnPropertyValuesEnabled)
            {
                return false;
            }

            // Example: Options already contains the flag and value is true, so prevValue is true
            // and the method returns false without re-cloning.
            var prevValue = (Options & ConceptImplementationOptions.OwnPropertyValues) == ConceptImplementationOptions.OwnPropertyValues;
            if (value == prevValue)
            {
                return false;
            }
            if (value)
            {
                Options |= ConceptImplementationOptions.OwnPropertyValues;
            }
            else
            {
                Options &= ~ConceptImplementationOptions.OwnPropertyValues;
            }
            // Runs after the bit is updated, so the HasOwnPropertyValues check inside sees the new
            // state.
            ChangeOwnPropertyValues();
            return true;
        }

        /// <inheritdoc/>
        public override void SignAllDerived()
        {
            base.SignAllDerived();
            // Reading these properties creates the members if needed, and SubscribeValue hooks
            // them to their publishers.
            OwnPropertyValuesMember.SubscribeValue();
            OwnPropertyValuesEnabledMember.SubscribeValue();
        }

        /// <inheritdoc/>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            // Data-layer member names are mapped to wrapper property names. RealizedContract
            // surfaces as Contract and ContractRealizer as Conceptual.
            if (memberName == "Options")
            {
                OnPropertyChanged(nameof(Options));
            }
            else if (memberName == "RealizedContract")
            {
                OnPropertyChanged(nameof(Contract));
            }
            else if (memberName == "ContractRealizer")
            {
                OnPropertyChanged(nameof(Conceptual));
            }
        }

        private IPublisher SubscribeOwnPropertyValuesEnabled()
        {
            // The collection itself is the publisher, so adding or removing an origin recomputes
            // OwnPropertyValuesEnabled.
            return OriginImpl;
        }
        private IList<IPublisher> SubscribeOwnPropertyValues()
        {
            // Changing Options or IsAlive re-derives OwnPropertyValues.
            return new IPublisher[] {new MemberProxy(this, nameof(Options)),
                new MemberProxy(this, "IsAlive") };
        }
        private void ResubscribeForRightMustBeChanged()
        {
            if (_subscriber == null)
            {
                // High priority is requested for the right-update handler.
                var subscriberInfo = new SubscriptionInfo(SubscriptionPriority.High);
                _subscriber = new MemberEventHandler(SubscriptionsManager, subscriberInfo, OnRightMustBeUpdated)
                {
                    EventCondition = OnConceptImplementationRightMustBeUpdatedCondition,
                };
            }
            // The publisher list is replaced, not appended to, so only the realizer current at the
            // last CalculateRight call is watched.
            var publishers = new List<IPublisher>() { Conceptual.Data };
            _subscriber.SetPublishers(publishers);
        }

        /// <summary>
        /// Is rights must be updated
        /// </summary>
        private bool OnConceptImplementationRightMustBeUpdatedCondition(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
        {
            // Only right changes on the realizer pass the filter; other events from it are
            // ignored.
            return anEvent is RightChangedEvent;
        }
        /// <summary>
        /// Method for event recalculating security rights
        /// </summary>
        private void OnRightMustBeUpdated(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
        {
            // The old right must be read before ResetRight, so the notification carries both
            // values.
            var oldRight = Data.Right;
            Data.ResetRight();
            var newRight = Data.Right;
            Data.NotifyRightChangedEvent(oldRight, newRight);
        }
    }
}
