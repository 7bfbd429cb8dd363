/*
 * Wraps a property-source data record as a model object that ties an owner contract to one of
 * three things: a property definition, a link end plus a definition, or a link end plus another
 * concept property source. Setters for these references move persistent subscriptions from the old
 * target to the new one and recompute a uniqueness hash from the four identifiers. Change events
 * from referenced objects arrive in ProcessPersistentEvent and lead to recomputing the absolute
 * code or regenerating the names of the contract property sources. The CompleteCreate overloads
 * set the state before the references, so that the shared private CompleteCreate can build the
 * absolute code for the right case. Description is a lazily built calculated member fed by
 * DeriveDescription and SubscribeDescription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    public class PropertySource :
        ModelObject,
        IPropertySource
    {
        #region Private

        /// <summary>
        /// Created once per instance in the constructor and used only to join code qualifiers in
        /// UpdateAbsoluteCode.
        /// </summary>
        private readonly IAbsoluteCodeableApiObjectBehavior _absoluteCodeableApiObjectBehavior;

        private readonly IPropertiesModelRegistry _registry;

        /// <summary>
        /// Passed by ref to EnsureStoredCollectionMember, which fills it as needed; being a weak
        /// reference, the cached member can be collected between accesses.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IContractPropertySource>> _conceptPropertySourceDataMember;

        /// <summary>
        /// Stays null until the first CalculateRight call; its non-null value then marks that the
        /// subscription to definitions security already exists, so it is made only once.
        /// </summary>
        private ModelObjectRightChangedEventProvider _rightChangedEventProvider;

        /// <summary>
        /// Filled on first use by the DescriptionMember property.
        /// </summary>
        private ICalculatedMember<string> _descriptionMember;

        #endregion

        #region Constructors

        public PropertySource(IPropertySourceData data,
                              IPropertiesModelRegistry registry,
                              ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            _absoluteCodeableApiObjectBehavior =
                _registry.CommonModelRegistry.ModelObjectsFactory.CreateAbleToHaveAbsoluteCodeBehavior();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Hides the base Data with a typed view; the cast holds because the constructor passes an
        /// IPropertySourceData to the base.
        /// </summary>
        public new IPropertySourceData Data
        {
            get
            {
                return (IPropertySourceData) base.Data;
            }
        }

        public string AbsoluteCode
        {
            get
            {
                return Data.AbsoluteCode;
            }

            set
            {
                Data.AbsoluteCode = value;
            }
        }

        public Guid BigHash
        {
            get
            {
                return Data.BigHash;
            }

            set
            {
                Data.BigHash = value;
            }
        }

        public string Description
        {
            // Read through the calculated member, so the value comes from DeriveDescription and is
            // re-derived when the publishers from SubscribeDescription change.
            get { return DescriptionMember.Value; }
        }

        public int Hash
        {
            get
            {
                return Data.Hash;
            }

            set
            {
                Data.Hash = value;
            }
        }

        public PropertySourceState PropertyState
        {
            get
            {
                return Data.PropertyState;
            }

            set
            {
                Data.PropertyState = value;
            }
        }

        public IModelCollection<IContractPropertySource> ContractPropertySources
        {
            get
            {
                // Each contract property source listed here is the target of the loops in
                // CompleteCreate, Definition, UpdateAbsoluteCode, UpdateConceptPropertySourceNames
                // and DeleteConceptPropValues.
                return MembersFactory
                    .EnsureStoredCollectionMember(ref _conceptPropertySourceDataMember,
                                                  Data.ContractPropertySources,
                                                  this,
                                                  "ContractPropertySources").Collection;
            }
        }

        public IEnumerable<IContract> CustomizedConcept
        {
            get
            {
                // Lazy projection: it is evaluated on each enumeration and keeps duplicates if two
                // contract property sources share a contract.
                return ContractPropertySources.Select(source => source.Contract);
            }
        }

        public ILinkDefinitionEnd LinkDefinitionEnd
        {
            get
            {
                return _registry.LinksPackageRegistry.ModelObjectsFactory.CreateLinkDefinitionEnd(Data.LinkDefinitionEnd);
            }

            set
            {
                // The old end is read before the data changes so that its subscription to this
                // object can be removed.
                var prevPublisher = LinkDefinitionEnd as IPersistentPublisher;
                prevPublisher?.RemoveRolePersistentSubscribers(this);
                Data.LinkDefinitionEnd = value?.Data;
                var currentPublisher = LinkDefinitionEnd as IPersistentPublisher;
                // The subscription removed above is made again even for the same end; the hash is
                // only reset when the target really changes.
                currentPublisher?.EnsureRolePersistentSubscribers(this);
                // The publishers are compared by reference, so the hash is recomputed only when a
                // different object is now referenced, including a change to or from null.
                if (prevPublisher != currentPublisher)
                {
                    ResetUniqueColumnsHash();
                }
            }
        }

        public IConceptPropertySource LinkedConceptPropertySource
        {
            get
            {
                return _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConceptPropertySource(Data.LinkedConceptPropertySource);
            }

            set
            {
                var prevPublisher = LinkedConceptPropertySource as IPersistentPublisher;
                prevPublisher?.RemoveRolePersistentSubscribers(this);
                Data.LinkedConceptPropertySource = value?.Data;
                var currentPublisher = LinkedConceptPropertySource as IPersistentPublisher;
                currentPublisher?.EnsureRolePersistentSubscribers(this);
                // Besides the hash, a changed linked source is handed to OwnerContract for the
                // cyclic-structure check; OwnerContract is dereferenced without a null check, so
                // it must already be set.
                if (prevPublisher != currentPublisher)
                {
                    ResetUniqueColumnsHash();
                    OwnerContract.ValidateCyclicLinkedPropertySourceStructure(this);
                }
            }
        }

        public IContract OwnerContract
        {
            get
            {
                return (IContract) _registry.ConceptsPackageRegistry.ModelObjectsFactory.Create(Data.OwnerContract);
            }

            // Follows the same unsubscribe, store, resubscribe and rehash steps as the public
            // reference setters.
            private set
            {
                var prevPublisher = OwnerContract as IPersistentPublisher;
                prevPublisher?.RemoveRolePersistentSubscribers(this);
                Data.OwnerContract = value?.Data;
                var currentPublisher = OwnerContract as IPersistentPublisher;
                currentPublisher?.EnsureRolePersistentSubscribers(this);
                if (prevPublisher != currentPublisher)
                {
                    ResetUniqueColumnsHash();
                }
            }
        }

        public IPropertyDefinition Definition
        {
            get
            {
                return _registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreatePropertyDefinition(Data.PropertyDefinition);
            }

            set
            {
                var prevPublisher = Definition as IPersistentPublisher;
                prevPublisher?.RemoveRolePersistentSubscribers(this);
                Data.PropertyDefinition = value?.Data;
                var currentPublisher = Definition as IPersistentPublisher;
                // When the target is unchanged, only the removed subscription is restored; nothing
                // else is recomputed.
                if (prevPublisher == currentPublisher)
                {
                    currentPublisher?.EnsureRolePersistentSubscribers(this);
                    return;
                }

                // Clearing the definition leaves it unsubscribed and does not reset the hash.
                if (currentPublisher == null)
                {
                    return;
                }

                // For a new definition, each contract property source first refreshes its assigned
                // value property, and only then are the subscription and the hash updated.
                foreach (var contractPropertySource in ContractPropertySources)
                {
                    contractPropertySource.SetAssignedPropValueProperty();
                }
                currentPublisher.EnsureRolePersistentSubscribers(this);
                ResetUniqueColumnsHash();
            }
        }

        /// <summary>
        /// The state is set before the references because the private CompleteCreate runs
        /// UpdateAbsoluteCode, which switches on it; SimpleProperty needs only Definition.
        /// </summary>
        public void CompleteCreate(IPropertyDefinition propertyDefinition)
        {
            PropertyState = PropertySourceState.SimpleProperty;
            Definition = propertyDefinition;
            CompleteCreate();
        }

        public void CompleteCreate(IPropertyDefinition propertyDefinition,
                                   ILinkDefinitionEnd linkDefinitionEnd)
        {
            // LinkToOwnProperty needs both Definition and LinkDefinitionEnd, since
            // UpdateAbsoluteCode reads the codes of both.
            PropertyState = PropertySourceState.LinkToOwnProperty;
            Definition = propertyDefinition;
            LinkDefinitionEnd = linkDefinitionEnd;
            CompleteCreate();
        }

        public void CompleteCreate(IConceptPropertySource linkedConceptPropertySource,
                                   ILinkDefinitionEnd linkDefinitionEnd)
        {
            PropertyState = PropertySourceState.LinkToConceptProperty;
            // The setter runs the cyclic check through OwnerContract, so the owner contract must
            // be assigned before this overload is called.
            LinkedConceptPropertySource = linkedConceptPropertySource;
            LinkDefinitionEnd = linkDefinitionEnd;
            CompleteCreate();
        }

        /// <summary>
        /// Only the contract prop values are removed here; the record itself is removed by Delete.
        /// </summary>
        public void PrepareDelete()
        {
            DeleteConceptPropValues();
        }

        public bool IsLinked => PropertyState == PropertySourceState.LinkToConceptProperty ||
                                PropertyState == PropertySourceState.LinkToOwnProperty;

        /// <summary>
        /// Follows linked concept property sources to the end of the chain; for example, if A links
        /// to a source whose PropertySource is B, and B links to one whose PropertySource is C, and
        /// C links to nothing, the result is C. The loop stops only at a source without a link.
        /// </summary>
        public IPropertySource GetLastPropertySource()
        {
            IPropertySource source = this;
            var currentLinkedConceptPropertySource = LinkedConceptPropertySource;
            while (currentLinkedConceptPropertySource != null)
            {
                source = currentLinkedConceptPropertySource.PropertySource;
                currentLinkedConceptPropertySource = source.LinkedConceptPropertySource;
            }

            return source;
        }

        /// <summary>
        /// A linked source may have no definition of its own, so the definition is taken from the
        /// end of the chain.
        /// </summary>
        public IPropertyDefinition GetPropertyDefinition()
        {
            return GetLastPropertySource().Definition;
        }

        public PropertySourceState GetState()
        {
            return PropertyState;
        }

        public IContractPropertySource GetContractPropertySource(IContract contract)
        {
            return contract.GetContractPropertySource(this);
        }

        public void Delete()
        {
            Data.PrivateDelete();
        }

        #endregion

        #region IPersistentSubscriber Members

        /// <summary>
        /// Explicit interface implementation that returns the same data record as the public Data
        /// property.
        /// </summary>
        IPersistentSubscriberData IPersistentSubscriber.Data
        {
            get
            {
                return Data;
            }
        }

        /// <summary>
        /// Only property-changed events are handled; any other argument type is ignored. The sender
        /// checks are separate ifs, so a sender that implements several of these interfaces
        /// triggers one update for each match. A contract property source reports its name as
        /// DisplayName, while the other senders use Name.
        /// </summary>
        public void ProcessPersistentEvent(IPersistentPublisher sender,
                                           IPersistentEventArgs args)
        {
            var propertyChangedEventArgs = args as PersistentPropertyChangedEventArgs;
            if (propertyChangedEventArgs == null)
            {
                return;
            }
            var propertyName = propertyChangedEventArgs.PropertyName;
            if (sender is IConcept)
            {
                if (propertyName == "AbsoluteCode")
                {
                    UpdateAbsoluteCode();
                }

                if (propertyName == "Name")
                {
                    UpdateConceptPropertySourceNames();
                }
            }

            if (sender is IContractPropertySource)
            {
                if (propertyName == "AbsoluteCode")
                {
                    UpdateAbsoluteCode();
                }

                if (propertyName == "DisplayName")
                {
                    UpdateConceptPropertySourceNames();
                }
            }

            if (sender is ILinkDefinitionEnd)
            {
                if (propertyName == "AbsoluteCode")
                {
                    UpdateAbsoluteCode();
                }

                if (propertyName == "Name")
                {
                    UpdateConceptPropertySourceNames();
                }
            }

            if (sender is IPropertyDefinition)
            {
                if (propertyName == "AbsoluteCode")
                {
                    UpdateAbsoluteCode();
                }

                if (propertyName == "Name")
                {
                    UpdateConceptPropertySourceNames();
                }
            }
        }
        #endregion

        #region Public methods

        public bool HasValues()
        {
            // The answer comes from the search registry rather than from this object's own data.
            return _registry.SearchPackageRegistry.GetPropertySourceHasValues(this);
        }

        public void Update(IPropertyDefinition propertyDefinition,
                           ILinkDefinitionEnd linkDefinitionEnd,
                           IConceptPropertySource linkedConceptPropertySource)
        {
            // The state is worked out from the new arguments before anything changes, but it is
            // assigned only after the three setters have run.
            var state = _registry.SearchPackageRegistry.GetPropertySourceStateSafe(propertyDefinition,
                                                                                   linkDefinitionEnd,
                                                                                   linkedConceptPropertySource);
            // If values exist, the method throws before any reference is changed, so a rejected
            // update leaves the object as it was.
            if (HasValues())
            {
                throw ContractException.PropertySourceHasValues(StringResources.ConceptPropertySourceHasValuesException);
            }
            // Each setter swaps subscriptions and may reset the hash; UpdateAbsoluteCode then runs
            // under the new state.
            Definition = propertyDefinition;
            LinkDefinitionEnd = linkDefinitionEnd;
            LinkedConceptPropertySource = linkedConceptPropertySource;
            PropertyState = state;
            UpdateAbsoluteCode();
            UpdateConceptPropertySourceNames();
        }

        public Right? CalculateRight()
        {
            // The first call creates the provider and subscribes it to the definitions security
            // data; later calls skip this and only read the right.
            if (_rightChangedEventProvider == null)
            {
                _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager,
                                                                                      this);
                _rightChangedEventProvider.SubscribeFor(_registry.DefinitionsSecurity.Data);
            }
            return _registry.DefinitionsSecurity.Data.Right;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Shared final step of the three public overloads: refresh each contract property source,
        /// subscribe to the owner contract, build the absolute code, then compute the hash. The
        /// cast guards only against null; an owner that is not a publisher makes the cast throw.
        /// </summary>
        private void CompleteCreate()
        {
            foreach (var contractPropertySource in ContractPropertySources)
            {
                contractPropertySource.SetAssignedPropValueProperty();
            }
            ((IPersistentPublisher) OwnerContract)?.EnsureRolePersistentSubscribers(this);
            UpdateAbsoluteCode();
            ResetUniqueColumnsHash();
        }

        /// <summary>
        /// The definition takes precedence over the linked source, and the result is an empty
        /// string when neither is set.
        /// </summary>
        private string DeriveDescription()
        {
            if (Definition != null)
            {
                return Definition.Description;
            }

            if (LinkedConceptPropertySource != null)
            {
                return LinkedConceptPropertySource.Description;
            }
            return string.Empty;
        }

        /// <summary>
        /// Both reference members are always watched so that swapping either one re-derives the
        /// description. The Description of whichever object DeriveDescription reads is added too.
        /// With neither set, a message goes to the console and only the two proxies are returned.
        /// </summary>
        private IList<IPublisher> SubscribeDescription()
        {
            var list = new List<IPublisher>
                       {
                           new MemberProxy(this, "Definition"),
                           new MemberProxy(this, "LinkedConceptPropertySource")
                       };

            if (Definition != null)
            {
                list.Add(new MemberProxy(Definition, "Description"));
            }
            else if (LinkedConceptPropertySource != null)
            {
                list.Add(new MemberProxy(LinkedConceptPropertySource, "Description"));
            }
            else
            {
                Console.WriteLine("Invalid state!");
            }

            return list;
        }

        public override void SignAllDerived()
        {
            base.SignAllDerived();
            // The description subscription is set up after the base class has signed its own
            // derived members.
            DescriptionMember.SubscribeValue();
        }

        /// <summary>
        /// Maps data member names to property-change notifications; the data member
        /// PropertyDefinition is reported as Definition, and any other name goes only to the base
        /// handling.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case "AbsoluteCode":
                    OnPropertyChanged("AbsoluteCode");
                    break;
                case "BigHash":
                    OnPropertyChanged("BigHash");
                    break;
                case "Hash":
                    OnPropertyChanged("Hash");
                    break;
                case "PropertyState":
                    OnPropertyChanged("PropertyState");
                    break;
                case "LinkDefinitionEnd":
                    OnPropertyChanged("LinkDefinitionEnd");
                    break;
                case "LinkedConceptPropertySource":
                    OnPropertyChanged("LinkedConceptPropertySource");
                    break;
                case "OwnerContract":
                    OnPropertyChanged("OwnerContract");
                    break;
                case "PropertyDefinition":
                    OnPropertyChanged("Definition");
                    break;
            }
        }

        private void ResetUniqueColumnsHash()
        {
            // Combines four identifiers in a fixed order: Definition, LinkDefinitionEnd,
            // LinkedConceptPropertySource, OwnerContract. A missing reference is given as the
            // empty identifier, so each value keeps its position. Both the int hash and the Guid
            // hash are stored.
            var hash = MultiColumnUniquenessHashCalculator.GetMultiColumnsUniquenessHash(
                                                                                   new object[]
                                                                                   {
                                                                                       GetGuidSafe(Definition),
                                                                                       GetGuidSafe(LinkDefinitionEnd),
                                                                                       GetGuidSafe(
                                                                                                   LinkedConceptPropertySource),
                                                                                       GetGuidSafe(OwnerContract)
                                                                                   });
            Hash = hash.Hash;
            BigHash = hash.BigHash;
        }

        /// <summary>
        /// Returns the empty identifier for null, so the hash input always has four entries.
        /// </summary>
        private static CoreObjectIdentifier GetGuidSafe(IModelObject coreObject)
        {
            if (coreObject == null)
            {
                return CoreObjectIdentifier.Empty;
            }

            return coreObject.Identifier;
        }

        private void DeleteConceptPropValues()
        {
            foreach (var contractPropertySource in ContractPropertySources)
            {
                // For every contract property source, each of its prop values is deleted.
                foreach (var contractPropValue in contractPropertySource.ContractPropValueData)
                {
                    contractPropValue.Delete();
                }
            }
        }

        public override string ToString()
        {
            // Produces text such as [PropertySource] "Name" {id}; the quotes are empty when
            // Definition is null or lacks a changeable name, and the doubled braces give literal
            // braces.
            return $"[{GetType().Name}] \"{(Definition as IAbleToHaveChangeableName)?.Name}\" {{{ObjectId}}}";
        }

        private void UpdateConceptPropertySourceNames()
        {
            foreach (var contractPropertySource in ContractPropertySources)
            {
                // A name is regenerated for each contract property source whenever a name it
                // depends on changes.
                contractPropertySource.TryRegenerateName();
            }
        }

        private void UpdateAbsoluteCode()
        {
            // The owner contract's code always comes first. SimpleProperty joins it with the
            // definition code; LinkToOwnProperty joins it with the link end code, then the
            // definition code; LinkToConceptProperty joins it with the link end code, then the
            // linked source code. The references needed by the state are read without null checks.
            var conceptAbsoluteCode = OwnerContract.AbsoluteCode;
            var state = GetState();
            switch (state)
            {
                case PropertySourceState.SimpleProperty:
                    var qualifierPropAbsoluteCode = Definition.AbsoluteCode;
                    AbsoluteCode = _absoluteCodeableApiObjectBehavior.AggregateCodeQualifiers(conceptAbsoluteCode,
                                                                                              qualifierPropAbsoluteCode);
                    break;
                case PropertySourceState.LinkToOwnProperty:
                    var propertyCode = Definition.AbsoluteCode;
                    var linkCode = LinkDefinitionEnd.AbsoluteCode;
                    AbsoluteCode = _absoluteCodeableApiObjectBehavior.AggregateCodeQualifiers(conceptAbsoluteCode,
                                                                                              linkCode,
                                                                                              propertyCode);
                    break;
                case PropertySourceState.LinkToConceptProperty:
                    var linkDefinitionEndCode = LinkDefinitionEnd.AbsoluteCode;
                    var linkedConceptPropertySourceAbsoluteCode = LinkedConceptPropertySource.AbsoluteCode;
                    AbsoluteCode = _absoluteCodeableApiObjectBehavior.AggregateCodeQualifiers(conceptAbsoluteCode,
                                                                                              linkDefinitionEndCode,
                                                                                              linkedConceptPropertySourceAbsoluteCode);
                    break;
                // Unknown is rejected with a contract exception, and any other value with an
                // out-of-range exception.
                case PropertySourceState.Unknown:
                    throw ContractException.IllegalConfiguration(StringResources.ConceptIllegalConfigurationException);
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // The new code is pushed down to each contract property source after this object's own
            // code is set.
            foreach (var contractPropertySource in ContractPropertySources)
            {
                contractPropertySource.UpdateAbsoluteCode();
            }
        }

        #endregion

        #region Properties

        private IMembersFactory MembersFactory
        {
            get { return _registry.CommonModelRegistry.MembersFactory;}
        }

        private ICalculatedMember<string> DescriptionMember
        {
            get
            {
                // The calculated member is created once, on first access, with DeriveDescription
                // as its value source and SubscribeDescription as its dependency list.
                return _descriptionMember ?? (_descriptionMember = MembersFactory.CreateCalculatedMember(this,
                                                                                                         DeriveDescription
                                                                                                        , "Description"
                                                                                                        ,
                                                                                                         SubscribeDescription));
            }
        }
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

        #endregion
    }
}
