/*
 * Wraps stored definition-group data as a catalog node and exposes three things: the group's own
 * definitions, a calculated list of those plus every nested group's definitions, and the group's
 * right, read from the registry's shared definitions security. Both collections are built lazily
 * through MembersFactory. The calculated one pairs DeriveAllDefinitions, which yields the items,
 * with SubscribeAllDefinitions, which names the collections whose changes call for a recompute.
 * Location lookups go through the behavior object created in the constructor.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions
{
    public abstract class DefinitionGroup : BaseGroup, IDefinitionGroup, ILocateableApiObject
    {
        private readonly IPropertiesModelRegistry _registry;

        private ModelObjectRightChangedEventProvider _rightChangedEventProvider;

        private readonly ILocateableApiObjectBehavior _locateableApiObjectBehavior;

        public new IDefinitionGroupData Data => (IDefinitionGroupData) base.Data;

        public IDefinitionCatalog DefinitionCatalog
        {
            get => (IDefinitionCatalog)BaseCatalog;
            set => BaseCatalog = value;
        }

        /// <summary>
        /// The member field is passed by ref so MembersFactory can keep the member there after the
        /// first access. As a WeakReference, that field does not keep the member alive.
        /// </summary>
        public IModelCollection<ICatalogedDefinition> Definitions =>
            ((IBaseCollectionWrappingMember<ICatalogedDefinition>)MembersFactory
                          .EnsureStoredCollectionMember<ICatalogedDefinitionData, ICatalogedDefinition>(
                              ref _definitionsMember, Data.Definitions, this, nameof(Definitions))).Collection;

        public IModelCollection<ICatalogedDefinition> AllDefinitions =>
            MembersFactory.EnsureCalculatedCollectionMember<ICatalogedDefinition>(ref _allDefinitionsMember,this, DeriveAllDefinitions,
                                           SubscribeAllDefinitions, nameof(AllDefinitions)).Collection;

        LocationableObjectInfo ILocateableApiObject.LocationableObjectInfo => new DefinitionCatalogNodeLocationableObjectInfo(this);

        public string GetDefaultLocation()
        {
            return _locateableApiObjectBehavior.GetDefaultLocation();
        }

        protected DefinitionGroup(IDefinitionGroupData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry.CommonModelRegistry, subscriptionsManager)
        {
            _registry = registry;
            _locateableApiObjectBehavior = _registry.CommonModelRegistry.ModelObjectsFactory.CreateLocateableApiObjectBehavior(this);
        }

        /// <summary>
        /// Only on the first call is a right-changed provider created and subscribed to the
        /// definitions security data, so later calls do not subscribe again. Every group returns
        /// the same right, the one held by the registry's definitions security.
        /// </summary>
        public Right? CalculateRight()
        {
            if (_rightChangedEventProvider == null)
            {
                _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
                _rightChangedEventProvider.SubscribeFor(_registry.DefinitionsSecurity.Data);
            }

            return _registry.DefinitionsSecurity.Data.Right;
        }

        private WeakReference<IStoredCollectionMember<ICatalogedDefinition>> _definitionsMember;
        private WeakReference<ICalculatedCollectionMember<ICatalogedDefinition>> _allDefinitionsMember;

        /// <summary>
        /// Yields this group's definitions first, then those of each IDefinitionGroup in
        /// AllChildNodes in that order. For example, group A holding a1 with child group B holding
        /// b1 gives a1, b1.
        /// </summary>
        private IEnumerable<ICatalogedDefinition> DeriveAllDefinitions()
        {
            foreach (var definition in Definitions)
                yield return definition;
            foreach (var definition in
                AllChildNodes.OfType<IDefinitionGroup>().SelectMany(node => node.Definitions))
                yield return definition;
        }

        /// <summary>
        /// AllChildNodes is listed itself so that adding or removing a nested group is noticed.
        /// Each nested DefinitionGroup's Definitions is listed so that changes inside those groups
        /// are noticed too.
        /// </summary>
        private IList<IPublisher> SubscribeAllDefinitions()
        {
            var publishers = new List<IPublisher> { Definitions, AllChildNodes };
            publishers.AddRange(AllChildNodes.OfType<DefinitionGroup>().Select(item => item.Definitions));
            return publishers;
        }
    }
}
