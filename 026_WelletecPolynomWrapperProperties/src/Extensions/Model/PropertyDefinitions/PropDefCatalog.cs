/*
 * Models the root of a property definition catalog and tells the location system where that root
 * is shown. New groups are never built here: each creation call goes to the registry's
 * PropertyDefinitionsPackageRegistry with this catalog as the parent. The top-level groups are
 * read as a collection over the data's RootNodes. CompleteCreate gives the catalog its display
 * name and is meant to run once the object exists. The companion info class names one location
 * producer, PropDefClassificationTree, and always places the catalog at one default location
 * inside it.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions
{
    public class PropDefCatalog : DefinitionCatalog, IPropDefCatalog
    {
        private readonly IPropDefCatalogData _data;
        private readonly IPropertiesModelRegistry _registry;
        private WeakReference<IStoredCollectionMember<IPropDefGroup>> _propDefGroupsMember;

        /// <summary>
        /// The base gets the same data and registry. Both are also kept here with their typed
        /// interfaces so RootNodes and the package registry can be reached.
        /// </summary>
        public PropDefCatalog(IPropDefCatalogData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
            _data = data;
            _registry = registry;
        }

        /// <summary>
        /// The id is the name of the data class, not of this wrapper class.
        /// </summary>
        public static string LocationClassId => nameof(PropDefCatalogData);
        public static Engine.Runtimemodel.Interfaces.IRunTimeClass LocationDataRunTimeClass => PropDefCatalogData.RunTimeClass();

        /// <summary>
        /// Each read builds a new info object around this catalog.
        /// </summary>
        public override LocationableObjectInfo LocationableObjectInfo => new PropDefCatalogLocationableObjectInfo(this);

        /// <summary>
        /// The base-typed node factory is routed to the typed overload, so both paths create the
        /// same kind of group.
        /// </summary>
        public override IBaseGroup CreateNode(string name)
        {
            return CreatePropertyDefinitionCatalogNode(name);
        }

        public IPropDefGroup CreatePropertyDefinitionCatalogNode(string name)
        {
            return _registry.PropertyDefinitionsPackageRegistry.CreatePropertyDefinitionCatalogNode(this, name);
        }

        public IPropDefGroup CreatePropertyDefinitionCatalogNode(Guid id, string name)
        {
            return _registry.PropertyDefinitionsPackageRegistry.CreatePropertyDefinitionCatalogNode(id, this, name);
        }

        /// <summary>
        /// The weak-reference field is passed by ref so the members factory can set or replace the
        /// cached member. The collection comes from whatever member it returns.
        /// </summary>
        public IModelCollection<IPropDefGroup> PropDefGroups => MembersFactory.EnsureStoredCollectionMember(ref _propDefGroupsMember, _data.RootNodes, this, nameof(PropDefGroups)).Collection;

        /// <summary>
        /// The name comes from string resources, so it follows the resource text and not anything
        /// the caller supplies.
        /// </summary>
        public void CompleteCreate()
        {
            Data.Name = StringResources.PropertyDefinitionCatalog;
        }      
    }

    public class PropDefCatalogLocationableObjectInfo : LocationableObjectInfo
    {
        public PropDefCatalogLocationableObjectInfo(ILocateableApiObject locateableApiObject) : base(locateableApiObject)
        {
        }

        /// <summary>
        /// The cast throws if the wrapped object does not implement IPropDefCatalog.
        /// </summary>
        internal IPropDefCatalog DefinitionCatalog => (IPropDefCatalog)LocateableApiObject;

        public override Location DefaultLocation =>
            new(typeof(PropDefClassificationTree),
                DefinitionCatalog);

        /// <summary>
        /// PropDefClassificationTree is the only producer reported.
        /// </summary>
        public override IEnumerable<Type> GetLocationProducers()
        {
            return new[] { typeof(PropDefClassificationTree) };
        }

        /// <summary>
        /// The locationProducer argument is ignored, so every producer gets the same single default
        /// location.
        /// </summary>
        public override IEnumerable<Location> GetPossibleLocations(Type locationProducer)
        {
            return new[] { DefaultLocation };
        }
    }
}
