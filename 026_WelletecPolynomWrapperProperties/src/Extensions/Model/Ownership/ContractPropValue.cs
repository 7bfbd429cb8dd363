/*
 * Wraps a stored contract property value and keeps its link to a shared unique value, which tracks
 * the contract property values that share a hash, signature and table value within a source's
 * area. UpdateUniqueValuesAssign drops the old link, deleting the old unique value when no
 * contract values remain on it, then in exclusive mode reuses a matching unique value from the
 * registry and otherwise creates a new one. The measure unit is a calculated member that reads and
 * writes through a double property value. Access rights come from the source and the owner, and a
 * weak subscription resets the stored right whenever the owner's publishers fire.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership
{
    public class ContractPropValue : ModelObject, IContractPropValue
    {
        private readonly IPropertiesModelRegistry _registry;

        public ContractPropValue(IContractPropValueData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) :
            base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }

        public new IContractPropValueData Data => (IContractPropValueData)base.Data;

        public void UpdateUniqueValuesAssign(IContractPropertySource contractPropertySource, IPropertyValue propertyValue, ITablePropertyValue tablePropertyValue)
        {
            // Compares against the current unique value first, so an unchanged assignment does no
            // lookup and creates nothing.
            IUniqueConceptPropertyValue currentPropValue = UniqueValue;

            int hash = propertyValue.Hash;
            Guid signature = propertyValue.GetSignature();

            if (currentPropValue != null)
            {
                // Same hash, same signature and the very same table object (reference, not value
                // equality) mean nothing changed; for example, hash 42 with an identical signature
                // but a different table instance still reassigns.
                if (currentPropValue.Hash == hash && currentPropValue.Signature == signature &&
                    ReferenceEquals(currentPropValue.TablePropertyValue, tablePropertyValue))
                {
                    return;
                }

                // The link is cleared before the emptiness check, and the old unique value is
                // deleted only when that check finds no contract values left on it.
                UniqueValue = null;
                if (!currentPropValue.ContractPropValues.Any())
                {
                    currentPropValue.Delete();
                }
            }


            // Exclusive mode searches for an existing unique value to share; otherwise a new one
            // is created without any lookup.
            if (_registry.IsExclusiveMode)
            {
                InnerSetUniqueValue(contractPropertySource, hash, signature, tablePropertyValue);
            }
            else
            {
                InnerSetNewUniqueValue(contractPropertySource, hash, signature, tablePropertyValue);
            }
        }

        /// <summary>
        /// Looks up an existing unique value by the source's area key, hash, signature and table
        /// value; with no match it falls back to creating one, so UniqueValue is assigned on both
        /// paths.
        /// </summary>
        public void InnerSetUniqueValue(IContractPropertySource contractPropertySource, int hash, Guid signature, ITablePropertyValue tablePropertyValue)
        {
            IUniqueConceptPropertyValue uniqueValue = _registry.GetUniqueConceptPropertyValue(contractPropertySource.UniqueValuesAreaKeyId, hash, signature, tablePropertyValue);
            if (uniqueValue == null)
            {
                InnerSetNewUniqueValue(contractPropertySource, hash, signature, tablePropertyValue);
            }
            else
            {
                UniqueValue = uniqueValue;
            }
        }

        public IContractPropertySource ContractPropertySource
        {
            get => (IContractPropertySource)_registry.ModelObjectsFactory.Create(Data.ContractPropertySource);
            private set => Data.ContractPropertySource = value?.Data;
        }

        private ICalculatedMember<IMeasureUnit> _measureUnitMember;
        /// <summary>
        /// Created lazily on first access and then reused; it ties the calculate, reverse-calculate
        /// and subscribe callbacks below into the MeasureUnit member.
        /// </summary>
        private ICalculatedMember<IMeasureUnit> MeasureUnitMember
        {
            get
            {
                if (_measureUnitMember == null)
                    _measureUnitMember = _registry.CommonModelRegistry.MembersFactory.
                        CreateCalculatedMemberWeakModelObject(this, CalculateMeasureUnit, 
                            SubscribeMeasureUnit, nameof(MeasureUnit), ReverseCalculateMeasureUnit);

                return _measureUnitMember;
            }
        }

        /// <summary>
        /// Only double property values carry a unit; any other value, or no value, yields null.
        /// </summary>
        private IMeasureUnit CalculateMeasureUnit()
        {
            if (PropertyValue is IDoublePropertyValue dpv)
                return dpv.MeasureUnit;
            return null;
        }

        /// <summary>
        /// Writes the unit through to the double property value; returns false when there is no
        /// double value, and nothing is changed.
        /// </summary>
        private bool ReverseCalculateMeasureUnit(IMeasureUnit value)
        {
            if (PropertyValue is IDoublePropertyValue dpv)
            {
                dpv.MeasureUnit = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always watches PropertyValue, so swapping the value triggers a recalculation, and also
        /// watches the current double value's MeasureUnit, so an edit to the unit is seen. Both
        /// subscriptions are weak.
        /// </summary>
        private IList<IPublisher> SubscribeMeasureUnit()
        {
            List<IPublisher> publishers = [
                new MemberProxy(this, nameof(PropertyValue), SubscriptionMode.Weak		)];
            if (PropertyValue is IDoublePropertyValue dpv)
            {
                publishers.Add(new MemberProxy(dpv, nameof(IDoublePropertyValue.MeasureUnit), SubscriptionMode.Weak		));
            }
            return publishers;
        }

        public IMeasureUnit MeasureUnit
        {
            get => MeasureUnitMember.Value;
            set => MeasureUnitMember.Value = value;
        }
        /// <summary>
        /// Like the other references here, the getter returns a model object created from the
        /// stored data and the setter stores the data, or null.
        /// </summary>
        public IPropertyValue PropertyValue
        {
            get => (IPropertyValue)_registry.ModelObjectsFactory.Create(Data.PropValue);
            set => Data.PropValue = value?.Data;
        }

        public IPropertyOwner PropOwner
        {
            get => (IPropertyOwner)_registry.ModelObjectsFactory.Create(Data.PropValueOwner);
            set => Data.PropValueOwner = value?.Data;
        }

        public IUniqueConceptPropertyValue UniqueValue
        {
            get => _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateUniqueContractPropertyValue(Data.UniqueValue);
            set => Data.UniqueValue = value?.Data;
        }

        /// <summary>
        /// Deletes the unique value when it has exactly one contract value left (Count of 1), then
        /// tells a table property value that an assigned value is being removed.
        /// </summary>
        public void PrepareDelete()
        {
            IUniqueConceptPropertyValue prev = UniqueValue;
            if (prev != null)
            {
                if (prev.ContractPropValues.Count == 1)
                {
                    prev.Delete();
                }
            }

            if (PropertyValue is ITablePropertyValue tablePropertyValue)
            {
                tablePropertyValue.OnAssignedPropValueDeleted();
            }
        }

        public void Delete()
        {
            Data.PrivateDelete();
        }

        /// <summary>
        /// Refreshes the right-change subscription on every call, then decides: a missing or dead
        /// source gives (false, false, false), a live owner supplies its right for this source, and
        /// any other case, such as no owner, gives (true, true, false).
        /// </summary>
        public Right? CalculateRight()
        {
            ResubscribeForRightMustBeUpdated();

            IContractPropertySource cpSource = ContractPropertySource;
            if (cpSource is not { IsAlive: true })
            {
                return new Right(false, false, false);
            }

            if (PropOwner?.IsAlive ?? false)
            {
                return PropOwner.GetRightForPropertyByContractPropertySource(ContractPropertySource);
            }

            return new Right(true, true, false);
        }

        private void InnerSetNewUniqueValue(IContractPropertySource conceptPropertySource, int hash, Guid signature, ITablePropertyValue tablePropertyValue)
        {
            IUniqueConceptPropertyValue uniqueValue = conceptPropertySource.CreateUniqueConceptPropertyValue(signature, hash, tablePropertyValue);
            UniqueValue = uniqueValue;
        }

        /// <summary>
        /// The data member names PropValue and PropValueOwner are raised again under the wrapper
        /// names PropertyValue and PropOwner; the other listed names match directly.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case nameof(ContractPropertySource):
                    OnPropertyChanged(nameof(ContractPropertySource));
                    break;
                case nameof(IContractPropValueData.PropValue):
                    OnPropertyChanged(nameof(PropertyValue));
                    break;
                case nameof(IContractPropValueData.PropValueOwner):
                    OnPropertyChanged(nameof(PropOwner));
                    break;
                case nameof(UniqueValue):
                    OnPropertyChanged(nameof(UniqueValue));
                    break;
            }
        }

        /// <summary>
        /// Created once and then reused; each CalculateRight call replaces the list of publishers
        /// it is given.
        /// </summary>
        private MemberEventHandler _subscriber;

        /// <summary>
        /// Builds the publishers to watch: the owner's data, plus the owner's right-change
        /// publishers for this source while the owner is alive; with no owner an empty list is
        /// passed.
        /// </summary>
        private void ResubscribeForRightMustBeUpdated()
        {
            if (_subscriber == null)
                _subscriber = new(SubscriptionsManager,
                    new SubscriptionInfo(SubscriptionPriority.Normal | SubscriptionPriority.High), OnRightMustBeUpdated);

            List<IPublisher> list = [];
            if (PropOwner != null)
            {
                if (PropOwner.IsAlive)
                {
                    list.AddRange(PropOwner.GetRightByContractPropertySourceChangedEventPublishers(ContractPropertySource));
                }
                list.Add(PropOwner.Data);
            }

            _subscriber.SetPublishers(list, SubscriptionMode.Weak);
        }

        /// <summary>
        /// Ignores which publisher fired; it resets the stored right and raises a change event
        /// carrying the old right and the right read after the reset.
        /// </summary>
        private void OnRightMustBeUpdated(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
        {
            Right oldFullRight = Data.Right;
            Data.ResetRight();
            Right newFullRight = Data.Right;
            Data.NotifyRightChangedEvent(oldFullRight, newFullRight);
        }
    }
}
