/*
 * Provides the behaviour behind a contract wrapper. It exposes cached collections over the
 * contract's engine data and finds or creates property sources keyed by a property definition, a
 * link definition end, or a linked concept property source. It also keeps the positions of
 * contract property sources consistent and detects cycles among linked property sources. Reads go
 * through the contract's Data object. New property sources are built by the search package
 * registry and then registered on the contract through CreateContractPropertySources. Each keyed
 * create method first returns any existing source with the same key, so repeated calls do not add
 * duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Exceptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts
{
    /// <summary>
    /// Holds no contract data of its own: every query reads the wrapped contract or its engine
    /// data, and only the collection member objects are cached here.
    /// </summary>
    public class ContractBehavior : IContractBehavior
    {
        /// <summary>
        /// The contract this behaviour serves; lookups, registration and deletion notifications all
        /// go back through it.
        /// </summary>
        private readonly IContractInner _contract;
        /// <summary>
        /// Supplies the members factory, the contracts and search package registries and the model
        /// objects factory used throughout.
        /// </summary>
        private readonly IPropertiesModelRegistry _registry;

        /// <summary>
        /// Cached collection members, passed by ref to EnsureStoredCollectionMember so it can fill
        /// or replace them; the weak references let a member be collected when nothing else holds
        /// it and be rebuilt on the next access.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IContractPropertySource>> _contractPropertySourcesMember;
        private WeakReference<IStoredCollectionMember<IContractRealization>> _contractRealizationMember;
        private WeakReference<IStoredCollectionMember<IPropertySource>> _propertySourcesMember;
        private WeakReference<IStoredCollectionMember<IPropertySource>> _allPropertySourcesMember;
        private WeakReference<IStoredCollectionMember<IPropertyOwner>> _contractRealizerMember;

        /// <summary>
        /// Read through the contract on each access, so it always reflects the contract's current
        /// data object.
        /// </summary>
        private IContractData Data => _contract.Data;

        #region Constructors

        public ContractBehavior(IContractInner contract, ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry)
        {
            _contract = contract;
            _registry = registry;
            SubscriptionsManager = subscriptionsManager;
        }

        #endregion

        private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;
        public ISubscriptionsManager SubscriptionsManager { get; }

        /// <summary>
        /// Each collection property wraps one engine data collection; the member name passed in
        /// identifies which member the cached wrapper stands for.
        /// </summary>
        public IModelCollection<IContractPropertySource> ContractPropertySources =>
            MembersFactory.EnsureStoredCollectionMember(ref _contractPropertySourcesMember, Data.ContractPropertySources, _contract,
                nameof(ContractPropertySources)).Collection;

        public IModelCollection<IContractRealization> ContractRealization =>
            MembersFactory.EnsureStoredCollectionMember(ref _contractRealizationMember, Data.ContractRealizationData, _contract,
                nameof(ContractRealization)).Collection;

        public IModelCollection<IPropertySource> PropertySources => MembersFactory
            .EnsureStoredCollectionMember(ref _propertySourcesMember, Data.PropertySources, _contract, nameof(PropertySources))
            .Collection;

        /// <summary>
        /// Built over the same Data.PropertySources as PropertySources but cached in its own field
        /// under its own member name, so the two properties yield separate collection wrappers.
        /// </summary>
        public IModelCollection<IPropertySource> AllPropertySources => MembersFactory.EnsureStoredCollectionMember(
            ref _allPropertySourcesMember, Data.PropertySources, _contract, nameof(AllPropertySources)).Collection;

        public IModelCollection<IPropertyOwner> ContractRealizer => MembersFactory
            .EnsureStoredCollectionMember(ref _contractRealizerMember, Data.ContractRealizer, _contract, nameof(ContractRealizer))
            .Collection;

        /// <summary>
        /// Passes the owner's data, or null for a null owner, to the data layer and wraps the
        /// returned realization data through the contracts factory.
        /// </summary>
        public IContractRealization EnsureRoleContractRealizer(IPropertyOwner obj)
        {
            return _registry.ContractsPackageRegistry.ModelObjectsFactory.CreateContractRealization(Data.EnsureRoleContractRealizer(obj?.Data));
        }

        public IContractRealization GetRoleContractRealizer(IPropertyOwner obj)
        {
            return _registry.ContractsPackageRegistry.ModelObjectsFactory.CreateContractRealization(Data.GetRoleContractRealizer(obj?.Data));
        }

        /// <summary>
        /// Works on data objects only and returns the data layer's result without creating a
        /// wrapper.
        /// </summary>
        public bool RemoveRoleContractRealizer(IPropertyOwner obj)
        {
            return Data.RemoveRoleContractRealizer(obj?.Data);
        }

        /// <summary>
        /// Lazy iterator: the filter runs again on every enumeration, skipping entries whose
        /// property source is null, no longer alive, or not linked.
        /// </summary>
        public IEnumerable<IContractPropertySource> GetLinkedContractPropertySources()
        {
            foreach (var contractPropertySource in ContractPropertySources)
            {
                var propertySource = contractPropertySource.PropertySource;
                if (propertySource != null && propertySource.IsAlive && propertySource.IsLinked)
                {
                    yield return contractPropertySource;
                }
            }
        }

        /// <summary>
        /// Applies the same filters as the parameterless overload and also requires the link
        /// definition end's Id to match, but builds the full list eagerly.
        /// </summary>
        public IList<IContractPropertySource> GetLinkedContractPropertySources(Guid linkDefEndId)
        {
            var list = new List<IContractPropertySource>();
            foreach (var contractPropertySource in ContractPropertySources)
            {
                var propertySource = contractPropertySource.PropertySource;
                if (propertySource != null && propertySource.IsAlive && propertySource.IsLinked
                    && propertySource.LinkDefinitionEnd.Id == linkDefEndId)
                {
                    list.Add(contractPropertySource);
                }
            }
            return list;
        }

        /// <summary>
        /// Compares the code of the last source in each entry's chain, found by
        /// GetLastPropertySource, so an entry matches through the source it ultimately resolves to;
        /// the null-conditional skips entries with no last source, and the first match wins or null
        /// is returned.
        /// </summary>
        public IContractPropertySource GetContractPropertySource(string propertyDefinitionCode)
        {
            foreach (var contractPropertySource in ContractPropertySources)
            {
                var propertySource = contractPropertySource.PropertySource;
                if (propertySource != null && propertySource.IsAlive && propertySource.GetLastPropertySource()?.Definition.Code == propertyDefinitionCode)
                {
                    return contractPropertySource;
                }
            }
            return null;
        }

        /// <summary>
        /// Static Equals handles a null argument and otherwise defers to the source's own Equals,
        /// so the match is not purely by reference.
        /// </summary>
        public IContractPropertySource GetContractPropertySource(IPropertySource customizedPropertySource)
        {
            foreach (var contractPropertySource in ContractPropertySources)
            {
                var propertySource = contractPropertySource.PropertySource;
                if (propertySource != null && propertySource.IsAlive && Equals(propertySource, customizedPropertySource))
                {
                    return contractPropertySource;
                }
            }
            return null;
        }

        /// <summary>
        /// The == here is reference equality between interface-typed definitions, applied to the
        /// definition of the last source in each chain.
        /// </summary>
        public IContractPropertySource GetContractPropertySource(IPropertyDefinition propertyDefinition)
        {
            foreach (var contractPropertySource in ContractPropertySources)
            {
                var propertySource = contractPropertySource.PropertySource;
                if (propertySource != null && propertySource.IsAlive && propertySource.GetLastPropertySource()?.Definition == propertyDefinition)
                {
                    return contractPropertySource;
                }
            }
            return null;
        }

        /// <summary>
        /// Moves the entry in the engine collection, reloads the moved object fully by the
        /// identifier the move returns, and wraps it through the model objects factory; the cast
        /// expects that factory to produce a contract property source for it.
        /// </summary>
        public IContractPropertySource CustomizedPropertySourceMove(int oldPosition, int newPosition)
        {
            var engineCollection = Data.ContractPropertySources;
            var engineObject = Data.ObjectManager.GetObject(engineCollection.Move(oldPosition, newPosition).Identifier, DataObjectLoadType.Full);
            return (IContractPropertySource)_registry.ModelObjectsFactory.Create(engineObject);
        }

        /// <summary>
        /// Numbers entries by their property source's index in a snapshot list. For sources A, B, C
        /// with B as initiator and exceptInitiator true, the list is [A, C], so A gets 0 and C gets
        /// 1 while B keeps its position; with exceptInitiator false, A gets 0 and C gets 2.
        /// </summary>
        public void RecalculateContractPropertySourcesPositions(IContractPropertySource initiator, bool exceptInitiator)
        {
            var propertySources = ContractPropertySources.Select(source => source.PropertySource);
            // Except also drops repeated property sources, so with exceptInitiator the indices
            // count distinct sources.
            var ignorePropertySources = exceptInitiator
                ? propertySources.Except(new[] { initiator.PropertySource }).ToList() 
                : propertySources.ToList();
            foreach (var contractPropertySource in ContractPropertySources)
            {
                // ReferenceEquals skips only this exact instance of the initiator; dead entries
                // are also left unchanged.
                if (ReferenceEquals(contractPropertySource, initiator) || !contractPropertySource.IsAlive)
                {
                    continue;
                }
                var position = ignorePropertySources.IndexOf(contractPropertySource.PropertySource);
                contractPropertySource.SetPositionDirectly(position);
            }
        }

        /// <summary>
        /// Starts a level-by-level walk from the given source and returns normally when no cycle is
        /// found; its only effect is the exception thrown on a cycle.
        /// </summary>
        public void ValidateCyclicLinkedPropertySourceStructure(IPropertySource propertySource)
        {
            var propertySources = new HashSet<IPropertySource> { propertySource };
            var alreadyCollectedPropertySources = new HashSet<IPropertySource>();
            GetAllPropertySourcesLinkedWith(propertySources, alreadyCollectedPropertySources);
        }

        /// <summary>
        /// Each call marks one level as visited, then gathers every source in the search registry
        /// whose linked concept property source points at a source in that level and recurses on
        /// that next level. For A linked by B and B linked by A, the levels are {A}, {B}, {A}, and
        /// A fails to be added on the third level, so the exception is thrown.
        /// </summary>
        private void GetAllPropertySourcesLinkedWith(ISet<IPropertySource> propertySources, ISet<IPropertySource> alreadyCollectedPropertySources)
        {
            foreach (var collectedPropertySource in propertySources)
            {
                // Set.Add returns false for a source already seen, so any source reached a second
                // time, at any level, counts as a cycle.
                if (!alreadyCollectedPropertySources.Add(collectedPropertySource))
                {
                    throw new DiscoveredCyclicLinkedPropertySourceStructureException(StringResources.DiscoveredCyclicLinkedPropertySourceStructureException);
                }
            }

            var addedPropertySources = new HashSet<IPropertySource>();

            foreach (var propertySource in propertySources)
            {
                // Each level scans all property sources known to the search registry, and the
                // recursion gets one level deeper per level of linking.
                var linkedPropertySources = _registry.SearchPackageRegistry.AllPropertySources
                    .Where(ps => Equals(ps.LinkedConceptPropertySource?.PropertySource, propertySource));
                foreach (var linkedPropertySource in linkedPropertySources)
                {
                    addedPropertySources.Add(linkedPropertySource);
                }
            }

            // An empty next level ends the walk; this is the only normal exit.
            if (addedPropertySources.Count == 0)
            {
                return;
            }

            GetAllPropertySourcesLinkedWith(addedPropertySources, alreadyCollectedPropertySources);
        }

        /// <summary>
        /// Three outcomes: with no source under the key, the given source is updated to that key
        /// with the other key parts cleared; if the same source already holds the key, nothing
        /// changes; if a different source holds it, a ContractException is thrown.
        /// </summary>
        public void UpdatePropertySource(IPropertySource propertySource, IPropertyDefinition propertyDefinition)
        {
            var existingPropertySource = GetPropertySource(propertyDefinition);
            if (existingPropertySource == null)
            {
                propertySource.Update(propertyDefinition, null, null);
                return;
            }

            if (existingPropertySource != propertySource)
            {
                // The message is the formatted resource only when the contract's own lookup finds
                // a source for the definition; otherwise the exception carries an empty message.
                throw new ContractException(_contract.GetPropertySource(propertyDefinition) != null ? string.Format(StringResources.ConceptPropertySourceExistsAlreadyPresent, propertyDefinition.Name) : "");
            }
        }

        /// <summary>
        /// Same three outcomes, keyed by link definition end and linked concept property source,
        /// with the definition cleared.
        /// </summary>
        public void UpdatePropertySource(IPropertySource propertySource, ILinkDefinitionEnd linkDefinitionEnd,
            IConceptPropertySource linkedConceptPropertySource)
        {
            var existingPropertySource = GetPropertySource(linkDefinitionEnd, linkedConceptPropertySource);
            if (existingPropertySource == null)
            {
                propertySource.Update(null, linkDefinitionEnd, linkedConceptPropertySource);
                return;
            }

            if (existingPropertySource != propertySource)
            {
                throw new ContractException(_contract.GetPropertySource(linkDefinitionEnd, linkedConceptPropertySource) != null ? String.Format(StringResources.ConceptPropertyValueSourceExists, linkDefinitionEnd.Name) : "");
            }
        }

        /// <summary>
        /// Same three outcomes, keyed by link definition end and property definition, with the
        /// linked concept property source cleared.
        /// </summary>
        public void UpdatePropertySource(IPropertySource propertySource, ILinkDefinitionEnd linkDefinitionEnd,
            IPropertyDefinition propertyDefinition)
        {
            var existingPropertySource = GetPropertySource(linkDefinitionEnd, propertyDefinition);
            if (existingPropertySource == null)
            {
                propertySource.Update(propertyDefinition, linkDefinitionEnd, null);
                return;
            }

            if (existingPropertySource != propertySource)
            {
                throw new ContractException(_contract.GetPropertySource(linkDefinitionEnd, propertyDefinition) != null ? string
                                        .Format(StringResources.ConceptPropertySourceExistsAlreadyPresentByLink,
                                            propertyDefinition.Name, linkDefinitionEnd.Name) : "");
            }
        }

        /// <summary>
        /// Exact-key lookups: each of the three key shapes requires the unused key fields to be
        /// null, so a simple source, a link to an own property and a link to a concept property
        /// never match one another. All three search the contract's AllPropertySources and compare
        /// by reference.
        /// </summary>
        public IPropertySource GetPropertySource(IPropertyDefinition propertyDefinition)
        {
            return _contract.AllPropertySources.FirstOrDefault(item => item.Definition == propertyDefinition &&
                item.LinkDefinitionEnd == null && item.LinkedConceptPropertySource == null);
        }

        public IPropertySource GetPropertySource(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource)
        {
            return _contract.AllPropertySources.FirstOrDefault(item => item.LinkedConceptPropertySource == linkedConceptPropertySource &&
                item.Definition == null && item.LinkDefinitionEnd == linkDefinitionEnd);
        }

        public IPropertySource GetPropertySource(ILinkDefinitionEnd linkDefinitionEnd, IPropertyDefinition propertyDefinition)
        {
            return _contract.AllPropertySources.FirstOrDefault(item => item.Definition == propertyDefinition && item.LinkDefinitionEnd == linkDefinitionEnd &&
                item.LinkedConceptPropertySource == null);
        }

        /// <summary>
        /// True only when no source holds the exact key, matching the check the create methods make
        /// before creating.
        /// </summary>
        public bool CanCreatePropertySource(IPropertyDefinition propertyDefinition)
        {
            return GetPropertySource(propertyDefinition) == null;
        }

        public bool CanCreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource)
        {
            return GetPropertySource(linkDefinitionEnd, linkedConceptPropertySource) == null;
        }

        public bool CanCreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IPropertyDefinition propertyDefinition)
        {
            return GetPropertySource(linkDefinitionEnd, propertyDefinition) == null;
        }

        /// <summary>
        /// Validates the definition, returns any existing source for the key, and otherwise has the
        /// search registry create a SimpleProperty source, which is then registered as a contract
        /// property source.
        /// </summary>
        public IPropertySource CreatePropertySource(IPropertyDefinition propertyDefinition,
            CoreObjectStorageType storageType = default)
        {
            WrappersException.ValidateNotNull(propertyDefinition, StringResources.ContractPropertyDefinition, Wrapper.Common.StringResources.WrapperException);

            var propertySource = GetPropertySource(propertyDefinition);
            if (propertySource != null)
            {
                return propertySource;
            }

            propertySource = _registry.SearchPackageRegistry.CreatePropertySource(_contract, propertyDefinition,
                PropertySourceState.SimpleProperty, storageType);
            // Without this registration the new source would exist but have no contract property
            // source entry, so the ContractPropertySources lookups and position handling would not
            // see it.
            _contract.CreateContractPropertySources([propertySource]);

            return propertySource;
        }

        /// <summary>
        /// Same flow for a link to a concept property: both arguments must be non-null, and the new
        /// source is created with state LinkToConceptProperty.
        /// </summary>
        public IPropertySource CreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource,
            CoreObjectStorageType storageType = default)
        {
            WrappersException.ValidateNotNull(linkDefinitionEnd, StringResources.ContractLinkDefinitionEnd,
                Wrapper.Common.StringResources.WrapperException);
            WrappersException.ValidateNotNull(linkedConceptPropertySource, StringResources.ContractLinkedConceptPropertySource, Wrapper.Common.StringResources.WrapperException);
            var propertySource = GetPropertySource(linkDefinitionEnd, linkedConceptPropertySource);
            if (propertySource != null)
            {
                return propertySource;
            }

            propertySource = _registry.SearchPackageRegistry.CreatePropertySource(_contract, linkedConceptPropertySource,
                linkDefinitionEnd, PropertySourceState.LinkToConceptProperty, storageType);
            _contract.CreateContractPropertySources([propertySource]);

            return propertySource;
        }

        /// <summary>
        /// Same flow for a link to the contract's own property, with state LinkToOwnProperty.
        /// </summary>
        public IPropertySource CreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IPropertyDefinition propertyDefinition,
            CoreObjectStorageType storageType = default)
        {
            WrappersException.ValidateNotNull(propertyDefinition, StringResources.ContractPropertyDefinition, Wrapper.Common.StringResources.WrapperException);
            WrappersException.ValidateNotNull(linkDefinitionEnd, StringResources.ContractLinkDefinitionEnd,
                Wrapper.Common.StringResources.WrapperException);
            var propertySource = GetPropertySource(linkDefinitionEnd, propertyDefinition);
            if (propertySource != null)
            {
                return propertySource;
            }

            propertySource = _registry.SearchPackageRegistry.CreatePropertySource(_contract, propertyDefinition, linkDefinitionEnd,
                PropertySourceState.LinkToOwnProperty, storageType);
            _contract.CreateContractPropertySources([propertySource]);

            return propertySource;
        }

        /// <summary>
        /// Lets the search registry decide which key shape the non-null arguments form, then routes
        /// to the matching typed overload with the given storage type.
        /// </summary>
        public IPropertySource CreatePropertySource(IPropertyDefinition propertyDefinition, ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource, CoreObjectStorageType storageType)
        {
            var propertySourceState = _registry.SearchPackageRegistry.GetPropertySourceStateSafe(propertyDefinition, linkDefinitionEnd, linkedConceptPropertySource);
            IPropertySource result;
            switch (propertySourceState)
            {
                case PropertySourceState.SimpleProperty:
                    result = CreatePropertySource(propertyDefinition, storageType);
                    break;

                case PropertySourceState.LinkToOwnProperty:
                    result = CreatePropertySource(linkDefinitionEnd, propertyDefinition, storageType);
                    break;

                case PropertySourceState.LinkToConceptProperty:
                    result = CreatePropertySource(linkDefinitionEnd, linkedConceptPropertySource, storageType);
                    break;

                // An argument combination that fits no shape is rejected as illegal configuration;
                // any other enum value reaches the default branch.
                case PropertySourceState.Unknown:
                    throw ContractException.IllegalConfiguration(StringResources.ConceptIllegalConfigurationException);
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // A null from the chosen overload is reported as illegal configuration too, so callers
            // never receive null.
            if (result == null)
            {
                throw ContractException.IllegalConfiguration(StringResources.ConceptIllegalConfigurationException);
            }

            return result;
        }

        /// <summary>
        /// Refuses a null source or one owned by another contract, compared by reference. Otherwise
        /// it removes the contract entries, deletes the source, and then notifies the contract, in
        /// that order.
        /// </summary>
        public bool DeletePropertySource(IPropertySource propertySource)
        {
            if (propertySource == null || propertySource.OwnerContract != _contract)
            {
                return false;
            }
            _contract.DeleteContractPropertySources([propertySource]);
            propertySource.Delete();
            _contract.OnPropertySourceDeleting();

            return true;
        }

        /// <summary>
        /// Resolves the source through the code-based contract property source lookup, so it goes
        /// by the last source in the chain; returns null when nothing matches.
        /// </summary>
        public IPropertySource GetPropertySource(string propertyDefinitionCode)
        {
            return _contract.GetContractPropertySource(propertyDefinitionCode)?.PropertySource;
        }

        /// <summary>
        /// Delegates to the owner, asking it for its realization of this contract.
        /// </summary>
        public IContractRealization GetContractRealization(IPropertyOwner propertyOwner)
        {
            return propertyOwner.GetContractRealization(_contract);
        }

        /// <summary>
        /// Deletes the role entry for the source if there is one and reports whether one was found;
        /// the property source itself is not deleted here.
        /// </summary>
        public bool RemoveContractPropertySource(IPropertySource obj)
        {
            var exContractPropertySource = _contract.GetRoleContractPropertySource(obj);
            exContractPropertySource?.Delete();
            return exContractPropertySource != null;
        }

        /// <summary>
        /// Looks up the entry's data object in the engine collection, the same collection
        /// CustomizedPropertySourceMove reorders.
        /// </summary>
        public int CustomizedPropertySourceIndexOf(IContractPropertySource contractPropertySource)
        {
            return Data.ContractPropertySources.IndexOf(contractPropertySource.Data);
        }
    }
}
