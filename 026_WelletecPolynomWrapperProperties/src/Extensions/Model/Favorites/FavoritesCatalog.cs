/*
 * Wraps a favorites catalog data object and lets it act as three things: a favorites catalog, a
 * scope of property owners, and an object with a location. Most calls are forwarded to three
 * behavior objects that the constructor builds and binds to this instance. The favorites groups
 * are the data's root nodes. Scope items are gathered group by group for elements, link instances
 * and table rows, and a set shared across all three kinds drops repeats. A membership test looks
 * at the favorites structure items that own an element, or that own any of its multi-cataloged
 * copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Favorites;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites
{
    public class FavoritesCatalog : BaseCatalog, IFavoritesCatalog
    {
        public static String LocationClassId
        {
            get
            {
                return "FavoritesCatalogData";
            }
        }

        public static IRunTimeClass LocationDataRunTimeClass
        {
            get
            {
                return FavoritesCatalogData.RunTimeClass();
            }
        }

        public IFavoritesCatalogData Data
        {
            get
            {
                return ((IFavoritesCatalogData)base.Data);
            }
        }

        /// <summary>
        /// The registries are read first so the behaviors can be created. Each behavior receives
        /// this catalog, so its calls act on this instance. The _locateableApiObjectBehavior field
        /// is declared further down but is also set here.
        /// </summary>
        public FavoritesCatalog(IFavoritesCatalogData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) :
            base(data, registry.CommonModelRegistry, subscriptionsManager)
        {
            _registry = registry;

            ICommonModelRegistry commonRegistry = _registry.CommonModelRegistry;
            _membersFactory = commonRegistry.MembersFactory;

            _locateableApiObjectBehavior = commonRegistry.ModelObjectsFactory.CreateLocateableApiObjectBehavior(this);
            _propertyValueOwnersScopeBehavior = _registry.ScopesPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnersScopeBehavior(this);
            _favoritesStructureItemBehavior = _registry.FavoritesPackageRegistry.ModelObjectsFactory.CreateFavoritesStructureItemBehavior(this);
        }

        private readonly IPropertiesModelRegistry _registry;
        private readonly IMembersFactory _membersFactory;
        private readonly IPropertyValueOwnersScopeBehavior _propertyValueOwnersScopeBehavior;
        private readonly IFavoritesStructureItemBehavior _favoritesStructureItemBehavior;

        /// <summary>
        /// Holds the stored collection behind FavoritesGroups only weakly. It is passed by ref to
        /// EnsureStoredCollectionMember, which can therefore create or replace it.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IFavoritesGroup>> _favoritesGroups;

        public IModelCollection<IAbleToBeFavorite> Favorites
        {
            get
            {
                return _favoritesStructureItemBehavior.Favorites;
            }
        }

        /// <summary>
        /// Adding the same favorite twice, or adding one that is already in a group below, returns
        /// false and changes nothing. Otherwise the favorite role is ensured on the underlying data
        /// and the method returns true.
        /// </summary>
        public Boolean AddFavorite(IAbleToBeFavorite ableToBeFavorite)
        {
            if (IsThereFavoriteHereOrBelow(ableToBeFavorite))
                return false;

            Data.EnsureRoleFavorite(ableToBeFavorite.Data);

            return true;
        }

        public Boolean RemoveFavorite(IAbleToBeFavorite ableToBeFavorite)
        {
            return _favoritesStructureItemBehavior.RemoveFavorite(ableToBeFavorite);
        }

        public Boolean IsThereFavoriteHereOrBelow(IAbleToBeFavorite ableToBeFavorite)
        {
            return _favoritesStructureItemBehavior.IsThereFavoriteHereOrBelow(ableToBeFavorite);
        }

        public Boolean RemoveFavoriteHereOrBelow(IAbleToBeFavorite ableToBeFavorite)
        {
            return _favoritesStructureItemBehavior.RemoveFavoriteHereOrBelow(ableToBeFavorite);
        }

        /// <summary>
        /// A new user options wrapper is created on every read, and BelongsToCurrentUser reads it
        /// on each call.
        /// </summary>
        public IUserOptions UserOptions
        {
            get
            {
                return _registry.SecurityModelRegistry.ModelObjectsFactory.CreateUserOptions(Data.UserOptions);
            }
        }

        public IModelCollection<IFavoritesGroup> FavoritesGroups
        {
            get
            {
                // The data's root nodes are cast to a publisher enumerable of group data, so the
                // collection is built over them. The string passed is the member name.
                return _membersFactory.EnsureStoredCollectionMember<IBaseGroupData, IFavoritesGroup>(ref _favoritesGroups, (IPublisherEnumerable<IBaseGroupData>)Data.RootNodes, this, "FavoritesGroups").Collection;
            }
        }

        public Boolean BelongsToCurrentUser
        {
            get
            {
                return UserOptions.IsCurrent;
            }
        }

        public IFavoritesGroup CreateFavoritesGroup(String name)
        {
            return _favoritesStructureItemBehavior.CreateFavoritesGroup(name);
        }

        /// <summary>
        /// The behavior takes the id before the name, so the arguments are swapped here.
        /// </summary>
        public IFavoritesGroup CreateFavoritesGroup(String name, Guid? id)
        {
            return  _favoritesStructureItemBehavior.CreateFavoritesGroup(id, name);
        }

        /// <summary>
        /// Sends node creation from the base catalog to CreateFavoritesGroup, so nodes made through
        /// the base catalog are favorites groups.
        /// </summary>
        public override IBaseGroup CreateNode(String name)
        {
            return CreateFavoritesGroup(name);
        }

        public LocationableObjectInfo LocationableObjectInfo
        {
            get
            {
                return new FavoritesCatalogLocationableObjectInfo(this);
            }
        }

        private readonly ILocateableApiObjectBehavior _locateableApiObjectBehavior;

        IFavoritesCatalogFromSecurityData IFavoritesCatalogFromSecurity.Data
        {
            get
            {
                return  Data;
            }
        }

        public String GetDefaultLocation()
        {
            return _locateableApiObjectBehavior.GetDefaultLocation();
        }


        /// <summary>
        /// These scope flags are constants. GetCount returns 0 for every owner type and cache.
        /// </summary>
        public Boolean IsOrdered { get { return false; } }
        public Boolean HasExtraData { get { return false; } }
        public Boolean FastContains { get { return true; } }
        public Int32 GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where TPropertyOwner : IPropertyOwner { return 0; }

        public IPropertyOwnerScope Intersect(IPropertyOwnerScope inputScope)
        {
            return _propertyValueOwnersScopeBehavior.Intersect(inputScope);
        }

        public IPropertyOwnerScope Except(IPropertyOwnerScope inputScope)
        {
            return _propertyValueOwnersScopeBehavior.Except(inputScope);
        }

        public IPropertyOwnerScope Union(IPropertyOwnerScope inputScope)
        {
            return _propertyValueOwnersScopeBehavior.Union(inputScope);
        }

        public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope inputScope, LinkedWithOptions options)
        {
            return _propertyValueOwnersScopeBehavior.LinkedWith(inputScope, options);
        }

        /// <summary>
        /// Collects AllContracts from every owner in every scope item list. A contract shared by
        /// several owners appears once per owner.
        /// </summary>
        public IList<IContract> GetScopeContracts()
        {
            return GetScopeItems<IPropertyOwner>(new ScopeTemporaryCacheInformation())
                .SelectMany(list => list.SelectMany(item => item.PropertyOwner.AllContracts)).ToList();
        }

        /// <summary>
        /// Runs as a lazy iterator, so the root nodes are copied and the type checks made only when
        /// enumeration starts. When T is an interface type, all three kinds are produced in this
        /// order: elements, then link instances, then table rows. The one outScopeItems set spans
        /// all three passes, so an item yielded earlier is not yielded again.
        /// </summary>
        public IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
        {
            PropertyOwnerType ownerType = new PropertyOwnerType(typeof(T));
            HashSet<IPropertyOwnerScopeItem> outScopeItems = new HashSet<IPropertyOwnerScopeItem>();

            List<IFavoritesGroup> rootNodes = RootNodes.Cast<IFavoritesGroup>().ToList();

            if ((ownerType.IsInterface || ownerType.IsElement))
                foreach (IList<IPropertyOwnerScopeItem> list in GetScopeItemsForRootNodes<IElement>(rootNodes, outScopeItems))
                    yield return list;

            if ((ownerType.IsInterface || ownerType.IsLinkInstance))
                foreach (IList<IPropertyOwnerScopeItem> list in GetScopeItemsForRootNodes<ILinkInstance>(rootNodes, outScopeItems))
                    yield return list;

            if ((ownerType.IsInterface || ownerType.IsTablePropertyRow))
                foreach (IList<IPropertyOwnerScopeItem> list in GetScopeItemsForRootNodes<ITablePropertyRow>(rootNodes, outScopeItems))
                    yield return list;
        }

        /// <summary>
        /// Every root group in this pass shares one fresh cache. Where(outScopeItems.Add) keeps
        /// only items that have not been seen before, and lists left empty are dropped. For
        /// example, if group A gives [x, y] and group B gives [y, z], the result is [x, y] then
        /// [z]. The set is filled as the sequence is enumerated.
        /// </summary>
        private IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItemsForRootNodes<T>(List<IFavoritesGroup> rootNodes, HashSet<IPropertyOwnerScopeItem> outScopeItems) where T : class, IPropertyOwner
        {
            ScopeTemporaryCacheInformation scopesCache = new ScopeTemporaryCacheInformation();

            return rootNodes.SelectMany(rootNode => rootNode.GetScopeItems<T>(scopesCache))
                .Select(scopeItems => scopeItems.Where(outScopeItems.Add).ToList())
                .Where(items => items.Count > 0);
        }
        public IEnumerable<T> GetEnumerable<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
        {
            return _propertyValueOwnersScopeBehavior.GetEnumerable<T>(scopeTemporaryCacheInformation);
        }

        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(Boolean simplify, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
        {
            return _propertyValueOwnersScopeBehavior.GetPropertyOwnerScopeItems<T>(simplify, scopeTemporaryCacheInformation);
        }

        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(Boolean simplify = false) where T : class, IPropertyOwner
        {
            return GetPropertyOwnerScopeItems<T>(simplify, new ScopeTemporaryCacheInformation());
        }

        public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
        {
            return _propertyValueOwnersScopeBehavior.GetPropertyValueOwnersByScopeItems<T>(scopeTemporaryCacheInformation);
        }

        /// <summary>
        /// The result is stored in the given cache under this catalog's Identifier. It is the
        /// distinct list of owner identifiers across all scope items of type T.
        /// </summary>
        public IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
        {
            return cache.GetOrCreate(Identifier, () =>
                GetScopeItems<T>(new ScopeTemporaryCacheInformation())
                .SelectMany(list => list.Select(item => item.PropertyOwner.Identifier)).Distinct().ToList());
        }

        /// <summary>
        /// Filters lazily, keeping only the scope items whose owner passes
        /// ContainsPropertyValueOwner.
        /// </summary>
        public IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            return scopeItems.Where(scopeItem => ContainsPropertyValueOwner(scopeItem.PropertyOwner));
        }

        /// <summary>
        /// An element is tested directly. A link instance counts as contained if the element at
        /// either end is. A table row is tested through its owner, recursively. Any other owner
        /// type gives false.
        /// </summary>
        private Boolean ContainsPropertyValueOwner(IPropertyOwner propValueOwner)
        {
            switch (propValueOwner)
            {
                case IElement element:
                    return StaticContainsElement(element);
                case ILinkInstance linkInstance:
                    return StaticContainsElement(linkInstance.SourceLinkableItem.LinkedElement) ||
                           StaticContainsElement(linkInstance.DestinationLinkableItem.LinkedElement);
                case ITablePropertyRow tablePropertyRow:
                    return ContainsPropertyValueOwner(tablePropertyRow.Owner);
            }

            return false;
        }

        /// <summary>
        /// Takes the owning structure items of each multi-cataloged copy and of the element itself,
        /// with Union removing duplicates. A group matches when its ParentCatalog is this catalog,
        /// and any other node matches only if it is this catalog.
        /// </summary>
        private Boolean StaticContainsElement(IElement element)
        {
            return element
                .MultiCatalogedItems.SelectMany(item => item.OwnerFavoritesStructureItem)
                .Union(element.OwnerFavoritesStructureItem)
                .Any(node => node is IFavoritesGroup ? ((IFavoritesGroup)node).ParentCatalog == this : node == this);

        }

        /// <summary>
        /// This overload uses the scope behavior, not the static element check used by the
        /// collection overload above.
        /// </summary>
        public Boolean Contains(IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            return _propertyValueOwnersScopeBehavior.Contains(propertyOwner, scopeTemporaryCacheInformation);
        }

        /// <summary>
        /// Uses a fresh cache on each call, so nothing cached is shared between calls.
        /// </summary>
        public Boolean Contains(IPropertyOwner propertyOwner)
        {
            return Contains(propertyOwner, new ScopeTemporaryCacheInformation());
        }

        public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
        {
            return GetEnumerable<T>(new ScopeTemporaryCacheInformation());
        }

        public void Traverse(Int32 level) { _propertyValueOwnersScopeBehavior.Traverse(level); }

        /// <summary>
        /// Both explicit interface Data properties return the same typed data object.
        /// </summary>
        IOwnerScopeData IOwnerScope.Data
        {
            get { return Data; }
        }

        IFavoritesStructureItemData IFavoritesStructureItem.Data
        {
            get { return Data; }
        }

    }

}
