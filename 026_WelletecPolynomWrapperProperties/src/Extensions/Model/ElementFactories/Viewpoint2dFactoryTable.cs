/*
 * Wraps 2D viewpoint factory table data as a model object that takes its access right from the
 * group reached through its element factory row, and that counts or lists the property owners in
 * its scope. CalculateRight walks from the row through its table and factory to that group, and
 * subscribes once to right changes on it. GetCount and GetOwnerIdentifiers both run registry scope
 * queries limited to this table. The count is memoised per owner type in the temporary cache, and
 * the identifier list is memoised in the supplied cache.
 */
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories
{
    public class Viewpoint2dFactoryTable : ViewpointFactoryTable, IViewpoint2dFactoryTable
    {
        /// <summary>
        /// Used to wrap the row data into a model object and to reach the query system.
        /// </summary>
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// Stays null until CalculateRight first finds a group.
        /// </summary>
        private ModelObjectRightChangedEventProvider _rightChangedEventProvider;

        public Viewpoint2dFactoryTable(IViewpoint2dFactoryTableData data, ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry)
            : base(data, subscriptionsManager, registry) => _registry = registry;

        /// <summary>
        /// Presents the base Data as the 2D data type through a cast.
        /// </summary>
        public IViewpoint2dFactoryTableData Data 
            => (IViewpoint2dFactoryTableData)base.Data;

        /// <summary>
        /// Wrapped through the registry's factory on every read rather than stored.
        /// </summary>
        public override IElementFactoryTableRow? ElementFactoryTableRow 
            => (IElementFactoryTableRow)_registry.ModelObjectsFactory.Create((ICoreObject)Data.ElementFactoryTableRow);

        public override Welletec.Polynom.Engine.Concurrency.Package.Right? CalculateRight()
        {
            // A null link anywhere in this chain gives null, and then no subscription is made.
            var group = ElementFactoryTableRow?.ElementFactoryTable?.ElementFactory?.Group?.Data;

            // The subscription is made on the first call that finds a group. Later calls reuse that
            // provider even if the group found here is a different one.
            if (_rightChangedEventProvider is null && group is not null)
            {
                _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager!, this);
                _rightChangedEventProvider.SubscribeFor((IPublisher)group);
            }

            // Null without a group; otherwise the group's current right, read through its
            // access-control interface.
            return group is not null ? ((IAccessControlObject)group).Right : null;
        }

        /// <summary>
        /// Both explicit implementations return the same data object.
        /// </summary>
        IConceptAppointerData IConceptAppointer.Data 
            => Data;

        IOwnerScopeData IOwnerScope.Data 
            => Data;

        public override int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            var id = Identifier;
            // A hit for this owner type and identifier skips the queries entirely.
            if (scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(id, out var count)) 
                return count;

            // The list holds only this table, so the queries cover its scope alone.
            var queries = _registry.QueriesSystem.RequestViewpointFactoryTableAsScopeQueriesWhereViewpointFactoryTableIsIn<TPropertyOwner>(new List<IViewpoint2dFactoryTable> { this });
            
            // Per-query counts are added with no Distinct: queries counting 3 and 2 give 5.
            count = queries.Sum(query => query.Count());
            scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(id, count);

            return count;
        }

        /// <summary>
        /// Keyed by this table's identifier alone, and the factory runs only on a cache miss.
        /// </summary>
        public override IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) 
            => cache.GetOrCreate(Identifier, () =>
                {
                    var result = new List<CoreObjectIdentifier>();

                    var queriesSystem = _registry.QueriesSystem;
                    var viewpointFactoryTableQueries = queriesSystem.RequestViewpointFactoryTableAsScopeQueriesWhereViewpointFactoryTableIsIn<T>(new List<IViewpoint2dFactoryTable> { this });
                    
                    foreach (var query in viewpointFactoryTableQueries) 
                        result.AddRange(query.Distinct().Execute());

                    return result;
                });
    }
}
