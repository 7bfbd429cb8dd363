/*
 * Client proxy for a favorites catalog that plays three roles: a structure holding favorites and
 * favorite groups, a property owner scope that can be combined with other scopes, and a container
 * that can be searched and turned into a collection. Scope operations build a
 * DynamicPropertyOwnerScope from this object, the other scope and a meta key. Favorites operations
 * and queries go through ProxyClient.Execute or ExecuteCollection with interface-level meta keys.
 * The enumeration methods resolve the object type for T up front and leave the remote enumeration
 * call to a factory delegate handed to DirectEnumerable. SetValue recognises only two indexes,
 * UserOptions and BelongsToCurrentUser.
 */
namespace Welletec.Polynom.Api.Objects
{
  using System;
  using System.Collections.Generic;
  using Welletec.Polynom.Api.Collections;
  using Welletec.Polynom.Api.Enumerators;
  using Welletec.Polynom.Api.Metadata.Meta;
  using Welletec.Polynom.Api.Metadata.Metas;

  /// <inheritdoc cref="IFavoritesCatalog"/>
  internal class FavoritesCatalog : BaseCatalog, IFavoritesCatalog
  {
    #region static

    #endregion

    #region fields

    /// <summary>
    /// Only _userOptions and _belongsToCurrentUser are written by SetValue; the two
    /// ManagedApiCollection fields are filled only through EnsureManagedCollection.
    /// </summary>
    private IUserOptions _userOptions;
    private ManagedApiCollection _favoritesGroups;
    
    private bool _belongsToCurrentUser;
    
    private ManagedApiCollection _favorites;
    #endregion

    #region properties

    /// <inheritdoc cref="IFavoritesCatalog.UserOptions"/>
    public IUserOptions UserOptions {
      get => RequestData<IUserOptions>(Meta.FavoritesCatalog.UserOptions, ref _userOptions);
    }

    /// <inheritdoc cref="IFavoritesStructureItem.FavoritesGroups"/>
    public IApiReadOnlyCollection<IFavoritesGroup> FavoritesGroups
    => EnsureManagedCollection<IFavoritesGroup>(Meta.IntfFavoritesStructureItem.FavoritesGroups, ref _favoritesGroups);

    /// <inheritdoc cref="IFavoritesStructureItem.BelongsToCurrentUser"/>
    public bool BelongsToCurrentUser {
      // BelongsToCurrentUser is declared on IFavoritesStructureItem, so its key comes from the
      // interface meta. This RequestData overload also passes the catalog's own meta, the same
      // pairing as the two-argument Match in SetValue.
      get => RequestData<bool>(Meta.FavoritesCatalog, Meta.IntfFavoritesStructureItem.BelongsToCurrentUser, ref _belongsToCurrentUser);
    }

    /// <inheritdoc cref="IFavoritesStructureItem.Favorites"/>
    public IApiReadOnlyCollection<IAbleToBeFavorite> Favorites
    => EnsureManagedCollection<IAbleToBeFavorite>(Meta.IntfFavoritesStructureItem.Favorites, ref _favorites);
    #endregion

    #region constructor

    /// <inheritdoc/>
    public FavoritesCatalog(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

    #endregion

    #region methods

    ///<inheritdoc cref="IPropertyOwnerScope.Except(IPropertyOwnerScope)"/> 
    public IPropertyOwnerScope Except(IPropertyOwnerScope scope) {
      // Except, Intersect and Union all pass LinkedWithOptions.Any; only LinkedWith lets the
      // caller choose options. Each operation is told apart only by the meta key passed in.
      return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.ExceptPropertyOwnerScope, LinkedWithOptions.Any);
    }

    ///<inheritdoc cref="IPropertyOwnerScope.Intersect(IPropertyOwnerScope)"/> 
    public IPropertyOwnerScope Intersect(IPropertyOwnerScope scope) {
      return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.IntersectPropertyOwnerScope, LinkedWithOptions.Any);
    }

    ///<inheritdoc cref="IPropertyOwnerScope.Union(IPropertyOwnerScope)"/> 
    public IPropertyOwnerScope Union(IPropertyOwnerScope scope) {
      return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.UnionPropertyOwnerScope, LinkedWithOptions.Any);
    }

    ///<inheritdoc cref="IPropertyOwnerScope.LinkedWith(IPropertyOwnerScope, LinkedWithOptions)"/> 
    public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope scope, LinkedWithOptions options) {
      return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.LinkedWithPropertyOwnerScope, options);
    }

    ///<inheritdoc cref="IPropertyOwnerScope.GetEnumerable{T}()"/> 
    public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner {
      // The object type for T is looked up as soon as GetEnumerable is called and cast to int for
      // the remote call; only the work inside the lambda is deferred.
      int objectType = (int)ProxyClient.GetApiObjectType(typeof(T));
      return new DirectEnumerable<T>(() => {
        // The remote ExecuteApiDataCollection call sits inside the factory delegate, so it runs
        // when DirectEnumerable invokes the delegate, not when this method returns.
        return new DirectEnumerator<T>(ProxyClient, ProxyClient.ExecuteApiDataCollection<T, IFavoritesCatalog>(this, Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT, objectType));
      });
    }

    ///<inheritdoc cref="IPropertyOwnerScope.GetPropertyOwnerScopeItems{T}(bool)"/> 
    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner {
      // Unlike GetEnumerable and ToCollection, the object type is kept as an ObjectType here and
      // handed, together with the simplify flag, to CreatePropertyOwnerScopeItemsEnumerator.
      ObjectType objectType = ProxyClient.GetApiObjectType(typeof(T));
      return new DirectEnumerable<IPropertyOwnerScopeItem>(() => {
        return new DirectEnumerator<IPropertyOwnerScopeItem>(ProxyClient, ProxyClient.CreatePropertyOwnerScopeItemsEnumerator<IPropertyOwnerScopeItem>(this, simplify, objectType));
      });
    }

    ///<inheritdoc cref="IFavoritesStructureItem.AddFavorite(IAbleToBeFavorite)"/> 
    public bool AddFavorite(IAbleToBeFavorite ableToBeFavorite) {
      // The bool is whatever the remote call returns; this method does not touch the local
      // _favorites collection field.
      return ProxyClient.Execute<bool, IFavoritesCatalog>(this, Meta.IntfFavoritesStructureItem.AddFavoriteByAbleToBeFavorite, ableToBeFavorite);
    }

    ///<inheritdoc cref="IFavoritesStructureItem.RemoveFavorite(IAbleToBeFavorite)"/> 
    public bool RemoveFavorite(IAbleToBeFavorite ableToBeFavorite) {
      return ProxyClient.Execute<bool, IFavoritesCatalog>(this, Meta.IntfFavoritesStructureItem.RemoveFavoriteByAbleToBeFavorite, ableToBeFavorite);
    }

    ///<inheritdoc cref="IFavoritesStructureItem.IsThereFavoriteHereOrBelow(IAbleToBeFavorite)"/> 
    public bool IsThereFavoriteHereOrBelow(IAbleToBeFavorite ableToBeFavorite) {
      return ProxyClient.Execute<bool, IFavoritesCatalog>(this, Meta.IntfFavoritesStructureItem.IsThereFavoriteHereOrBelowByAbleToBeFavorite, ableToBeFavorite);
    }

    ///<inheritdoc cref="IFavoritesStructureItem.RemoveFavoriteHereOrBelow(IAbleToBeFavorite)"/> 
    public bool RemoveFavoriteHereOrBelow(IAbleToBeFavorite ableToBeFavorite) {
      return ProxyClient.Execute<bool, IFavoritesCatalog>(this, Meta.IntfFavoritesStructureItem.RemoveFavoriteHereOrBelowByAbleToBeFavorite, ableToBeFavorite);
    }

    ///<inheritdoc cref="IFavoritesStructureItem.CreateFavoritesGroup(string, Nullable&lt;Guid&gt;)"/> 
    public IFavoritesGroup CreateFavoritesGroup(string name, Guid? id = default) {
      // A null id, which is the default, is forwarded unchanged along with the name.
      return ProxyClient.Execute<IFavoritesGroup, IFavoritesCatalog>(this, Meta.IntfFavoritesStructureItem.CreateFavoritesGroupByNameAndId, name, id);
    }

    ///<inheritdoc cref="ILocateableApiObject.Contains(IPropertyOwner)"/> 
    public bool Contains(IPropertyOwner propertyOwner) {
      return ProxyClient.Execute<bool, IFavoritesCatalog>(this, Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner, propertyOwner);
    }

    ///<inheritdoc cref="ILocateableApiObject.ToCollection{T}()"/> 
    public IApiReadOnlyCollection<T> ToCollection<T>() where T : class, IPropertyOwner {
      int objectType = (int)ProxyClient.GetApiObjectType(typeof(T));
      // Uses the same int type code as GetEnumerable, but the whole result comes back as one
      // collection from a single ExecuteCollection call instead of through a deferred enumerator.
      return ProxyClient.ExecuteCollection<T, IFavoritesCatalog>(this, Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT, objectType);
    }

    ///<inheritdoc/>
    protected override bool SetValue(byte index, object value) {
      // The base class handles its own indexes first; after that only UserOptions and
      // BelongsToCurrentUser are recognised here, and any other index returns false.
      if (base.SetValue(index, value))
        return true;
      if (Meta.FavoritesCatalog.UserOptions.Match(index)) {
        _userOptions = (IUserOptions)value;
        return true;
      }
      // The interface-level key is matched in the context of Meta.FavoritesCatalog, the same
      // pairing the BelongsToCurrentUser getter passes to RequestData.
      if (Meta.IntfFavoritesStructureItem.BelongsToCurrentUser.Match(Meta.FavoritesCatalog, index)) {
        _belongsToCurrentUser = (bool)value;
        return true;
      }
      return false;
    }

    #endregion
  }
}
