/*
 * Gives 3D viewpoint factory table data a model-object form whose access right comes from the
 * group behind its element factory row. It also counts and lists the property owners in its scope.
 * CalculateRight goes from the row through its table and factory to the group, and subscribes a
 * single time to that group's right changes. GetCount and GetOwnerIdentifiers ask the registry's
 * query system for scope queries restricted to this table. The count is stored per owner type in
 * the temporary cache, and the identifiers are stored in the supplied cache.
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
    public class Viewpoint3dFactoryTable : ViewpointFactoryTable, IViewpoint3dFactoryTable
    {
        /// <summary>
        /// Source of the model-object factory and the query system.
        /// </summary>
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// Null until a call to CalculateRight meets a group.
        /// </summary>
        private ModelObjectRightChangedEventProvider _rightChangedEventProvider;


        public Viewpoint3dFactoryTable(IViewpoint3dFactoryTableData data, ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry)
            : base(data, subscriptionsManager, registry) => _registry = registry;

        /// <summary>
        /// Casts the base Data to the 3D data type.
        /// </summary>
        public IViewpoint3dFactoryTableData Data 
            => (IViewpoint3dFactoryTableData)base.Data;

        /// <summary>
        /// Rebuilt through the registry's factory on each read.
        /// </summary>
        public override IElementFactoryTableRow? ElementFactoryTableRow
            => (IElementFactoryTableRow)_registry.ModelObjectsFactory.Create((ICoreObject)Data.ElementFactoryTableRow);

        public override Welletec.Polynom.Engine.Concurrency.Package.Right? CalculateRight() 
        {
            // Any null step yields a null group, which skips the subscription and makes the result
            // null.
            var group = ElementFactoryTableRow?.ElementFactoryTable?.ElementFactory?.Group?.Data;

            // The provider is created and subscribed only on the first call that finds a group. Later calls keep the
            // group subscribed to at that time.
            if (_rightChangedEventProvider is null && group is not null)
            {
                _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager!, this);
                _rightChangedEventProvider.SubscribeFor((IPublisher)group);
            }

            // Gives the group's current right through its access-control interface, or null
            // without a group.
            return group is not null ? ((IAccessControlObject)group).Right : null;
        }

        /// <summary>
        /// Each interface's Data returns the same object.
        /// </summary>
        IConceptAppointerData IConceptAppointer.Data 
            => Data;

        IOwnerScopeData IOwnerScope.Data 
            => Data;
        
        public override int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            var id = Identifier;
            // A cached count for this owner type and identifier avoids running the queries.
            if (scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(id, out var count)) 
                return count;

            // Only this table is passed, so the queries are filtered to its scope.
            var queries = _registry.QueriesSystem.RequestViewpointFactoryTableAsScopeQueriesWhereViewpointFactoryTableIsIn<TPropertyOwner>(new List<IViewpoint3dFactoryTable> { this });
            
            // Adds up counts across queries without removing duplicates; counts of 4 and 1 yield
            // 5.
            count = queries.Sum(query => query.Count());
            scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(id, count);

            return count;
        }

        /// <summary>
        /// The cache key is this table's identifier alone; the list is built only when the key is
        /// missing.
        /// </summary>
        public override IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) 
            => cache.GetOrCreate(Identifier, () =>
                {
                    var result = new List<CoreObjectIdentifier>();

                    var queriesSystem = _registry.QueriesSystem;
                    var viewpointFactoryTableQueries = queriesSystem.RequestViewpointFactoryTableAsScopeQueriesWhereViewpointFactoryTableIsIn<T>(new List<IViewpoint3dFactoryTable> { this });

                    foreach (var query in viewpointFactoryTableQueries)
                        result.AddRange(query.Distinct().Execute());

                    return result;
                });
    }
}
