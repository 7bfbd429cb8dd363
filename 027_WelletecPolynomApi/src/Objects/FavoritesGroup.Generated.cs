/*
 * Client-side proxy for a favorites group that lives on a server. Getters read cached fields
 * through RequestData or through managed collections that are set up on demand. Most operations
 * forward to ProxyClient together with a metadata descriptor that names the server member.
 * SetValue is the hook through which incoming values land in the cached fields, keyed by a byte
 * index matched against the metadata. No property here has a setter, so the group changes only
 * through its method calls.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Objects;
using Welletec.Polynom.Api.Enumerators;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
	internal class FavoritesGroup : BaseGroup, IFavoritesGroup
	{
		#region Implementing IFavoritesStructureItem
		
		/// <summary>
		/// Starts null; EnsureManagedCollection takes it by reference, so that call can fill this
		/// field on first access.
		/// </summary>
		private ManagedApiCollection _favoritesGroups;
		public IApiReadOnlyCollection<IFavoritesGroup> FavoritesGroups
		{
			get
			{
				return EnsureManagedCollection<IFavoritesGroup>(Meta.IntfFavoritesStructureItem.FavoritesGroups, ref _favoritesGroups);
			}
		}
		
		private bool _belongsToCurrentUser;
		public bool BelongsToCurrentUser
		{
			get
			{
				// Interface-declared members are addressed with the class meta plus the interface
				// member, while FavoritesGroup's own members (ParentCatalog, ParentGroup) use
				// their descriptor alone; SetValue matches indices the same way.
				return RequestData(Meta.FavoritesGroup, Meta.IntfFavoritesStructureItem.BelongsToCurrentUser, ref _belongsToCurrentUser);
			}
		}
		
		private ManagedApiCollection _favorites;
		public IApiReadOnlyCollection<IAbleToBeFavorite> Favorites
		{
			get
			{
				return EnsureManagedCollection<IAbleToBeFavorite>(Meta.IntfFavoritesStructureItem.Favorites, ref _favorites);
			}
		}
		#endregion
		
		#region Implementing FavoritesGroup
		
		private IFavoritesCatalog _parentCatalog;
		public IFavoritesCatalog ParentCatalog
		{
			get
			{
				return RequestData(Meta.FavoritesGroup.ParentCatalog, ref _parentCatalog);
			}
		}
		
		private IFavoritesGroup _parentGroup;
		public IFavoritesGroup ParentGroup
		{
			get
			{
				return RequestData(Meta.FavoritesGroup.ParentGroup, ref _parentGroup);
			}
		}
		#endregion
		
		public FavoritesGroup(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }
		
		/// <summary>
		/// The base class gets the first chance, then the index is tested against this class's
		/// scalar members. Returns false when nothing matches, telling the caller the value was not
		/// stored here. Collections are not set through this path. The casts are unchecked: a boxed
		/// value of another type throws InvalidCastException, and a null for BelongsToCurrentUser
		/// throws NullReferenceException on unboxing.
		/// </summary>
		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value)) return true;

			if (Meta.IntfFavoritesStructureItem.BelongsToCurrentUser.Match(Meta.FavoritesGroup, index))
				_belongsToCurrentUser = (bool)value;
			else if (Meta.FavoritesGroup.ParentCatalog.Match(index))
				_parentCatalog = (IFavoritesCatalog)value;
			else if (Meta.FavoritesGroup.ParentGroup.Match(index))
				_parentGroup = (IFavoritesGroup)value;
			else
				return false;
			return true;
		}
		#region Implementing Methods
		
		/// <summary>
		/// id is optional; a null id is passed through to the server call unchanged.
		/// </summary>
		public IFavoritesGroup CreateFavoritesGroup(string name, Guid? id = null)
		{
			return ProxyClient.Execute<IFavoritesGroup, IFavoritesGroup>(this, Meta.IntfFavoritesStructureItem.CreateFavoritesGroupByNameAndId, name, id);
		}
		
		public bool AddFavorite(IAbleToBeFavorite ableToBeFavorite)
		{
			return ProxyClient.Execute<bool, IFavoritesGroup>(this, Meta.IntfFavoritesStructureItem.AddFavoriteByAbleToBeFavorite, ableToBeFavorite);
		}
		
		public bool RemoveFavorite(IAbleToBeFavorite ableToBeFavorite)
		{
			return ProxyClient.Execute<bool, IFavoritesGroup>(this, Meta.IntfFavoritesStructureItem.RemoveFavoriteByAbleToBeFavorite, ableToBeFavorite);
		}
		
		public bool IsThereFavoriteHereOrBelow(IAbleToBeFavorite ableToBeFavorite)
		{
			return ProxyClient.Execute<bool, IFavoritesGroup>(this, Meta.IntfFavoritesStructureItem.IsThereFavoriteHereOrBelowByAbleToBeFavorite, ableToBeFavorite);
		}
		
		public bool RemoveFavoriteHereOrBelow(IAbleToBeFavorite ableToBeFavorite)
		{
			return ProxyClient.Execute<bool, IFavoritesGroup>(this, Meta.IntfFavoritesStructureItem.RemoveFavoriteHereOrBelowByAbleToBeFavorite, ableToBeFavorite);
		}
		
		/// <summary>
		/// Removal goes through the base class's DeleteThis rather than a ProxyClient call made
		/// here.
		/// </summary>
		public void Delete()
		{
			DeleteThis();
		}
		#endregion
		
		#region Implementing PropertyOwnerScope
		
		public IEnumerable<T> GetEnumerable<T> () where T : class, IPropertyOwner
		{
			// The type is converted to its API object type number on the client. The enumerable
			// receives a factory, so a new enumerator and server collection request are built each
			// time that factory runs.
			var typeT = (int)ProxyClient.GetApiObjectType(typeof(T));
			return new DirectEnumerable<T>(() => new DirectEnumerator<T>(ProxyClient, ProxyClient.ExecuteApiDataCollection<T, IFavoritesGroup>(this, Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT, typeT)));
		}
		
		public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T> (bool simplify = false) where T : class, IPropertyOwner
		{
			// Unlike GetEnumerable, the API object type is passed without an int cast, and
			// simplify is forwarded to the enumerator creation.
			var typeT = ProxyClient.GetApiObjectType(typeof(T));
			return new DirectEnumerable<IPropertyOwnerScopeItem>(() => new DirectEnumerator<IPropertyOwnerScopeItem>(ProxyClient, ProxyClient.CreatePropertyOwnerScopeItemsEnumerator<IPropertyOwnerScopeItem>(this, simplify, typeT)));
		}
		
		public IPropertyOwnerScope Except(IPropertyOwnerScope scope)
		{
			// Except, Intersect and Union fix the link option to LinkedWithOptions.Any; only
			// LinkedWith forwards the caller's options.
			return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.ExceptPropertyOwnerScope, LinkedWithOptions.Any);
		}
		
		public IPropertyOwnerScope Intersect(IPropertyOwnerScope scope)
		{
			return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.IntersectPropertyOwnerScope, LinkedWithOptions.Any);
		}
		
		public IPropertyOwnerScope Union(IPropertyOwnerScope scope)
		{
			return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.UnionPropertyOwnerScope, LinkedWithOptions.Any);
		}
		
		public IPropertyOwnerScope LinkedWith (IPropertyOwnerScope scope, LinkedWithOptions options)
		{
			return DynamicPropertyOwnerScope.Create (ProxyClient, this, scope, Meta.LinkedWithPropertyOwnerScope, options);
		}
		
		public bool Contains(IPropertyOwner propertyOwner)
		{
			return ProxyClient.Execute<bool, IFavoritesGroup>(this, Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner, propertyOwner);
		}
		#endregion
		
		#region Implementing FavoritesGroup Methods
		
		public void MoveTo(IFavoritesStructureItem targetStructureItem)
		{
			// Execute is called without a result type, so the call is made only for its effect.
			ProxyClient.Execute<IFavoritesGroup>(this, Meta.FavoritesGroup.MoveToByTargetStructureItem, targetStructureItem);
		}
		
		public bool CanMoveTo(IFavoritesStructureItem targetStructureItem)
		{
			return ProxyClient.Execute<bool, IFavoritesGroup>(this, Meta.FavoritesGroup.CanMoveToByTargetStructureItem, targetStructureItem);
		}
		
		public IApiReadOnlyCollection<T> ToCollection<T>() where T : class, IPropertyOwner
		{
			var typeT = (int)ProxyClient.GetApiObjectType(typeof(T));
			// Unlike GetEnumerable, the result comes back from one ExecuteCollection call as a
			// read-only collection, not as a factory-built enumerable.
			return ProxyClient.ExecuteCollection<T, IFavoritesGroup>(this, Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT, typeT);
		}
		#endregion
	}
}
