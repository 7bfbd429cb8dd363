/*
 * Gives a favorites catalog or group its shared operations. It creates child groups through the
 * favorites package registry, exposes the favorites the item holds as a stored collection, and
 * finds or removes a favorite on the item itself or, recursively, in its child groups.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites
{
	public class FavoritesStructureItemBehavior : IFavoritesStructureItemBehavior
	{
		readonly IFavoritesStructureItem _favoritesStructureItem;
		readonly IPropertiesModelRegistry _registry;
		readonly IMembersFactory _membersFactory;

		public FavoritesStructureItemBehavior(IFavoritesStructureItem favoritesStructureItem, IPropertiesModelRegistry registry)
		{
			_favoritesStructureItem = favoritesStructureItem;
			_registry = registry;
			_membersFactory = _registry.CommonModelRegistry.MembersFactory;
		}

		public IFavoritesGroup CreateFavoritesGroup(string name)
		{
			return _registry.FavoritesPackageRegistry.CreateFavoritesGroup(_favoritesStructureItem, name);
		}

		/// <summary>
		/// A null id falls back to the overload that lets the registry generate a new id.
		/// </summary>
		public IFavoritesGroup CreateFavoritesGroup(Guid? id, string name)
		{
			if (!id.HasValue)
			{
				return CreateFavoritesGroup(name);
			}

			return _registry.FavoritesPackageRegistry.CreateFavoritesGroup((Guid)id, _favoritesStructureItem, name);
		}

		/// <summary>
		/// Passed by reference to the members factory, so the member the factory ensures is kept in
		/// this field between reads of Favorites.
		/// </summary>
		WeakReference<IStoredCollectionMember<IAbleToBeFavorite>>? _favorites;

		public IModelCollection<IAbleToBeFavorite> Favorites => _membersFactory.EnsureStoredCollectionMember(ref _favorites,
			_favoritesStructureItem.Data.Favorite,
			_favoritesStructureItem,
			"Favorites")
			.Collection;

		public bool RemoveFavorite(IAbleToBeFavorite ableToBeFavorite)
		{
			return _favoritesStructureItem.Data.RemoveRoleFavorite(ableToBeFavorite?.Data);
		}

		/// <summary>
		/// The item's own favorites are checked before any child group, and the search stops at the
		/// first match. ableToBeFavorite must not be null, because its Data is read directly.
		/// </summary>
		public bool IsThereFavoriteHereOrBelow(IAbleToBeFavorite ableToBeFavorite)
		{
			if (_favoritesStructureItem.Data.GetRoleFavorite(ableToBeFavorite.Data) != null)
			{
				return true;
			}
			foreach (var favoritesGroup in _favoritesStructureItem.FavoritesGroups)
			{
				if (favoritesGroup.IsThereFavoriteHereOrBelow(ableToBeFavorite))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Each call removes only one occurrence. It takes the item's own first; otherwise it takes
		/// the first child group, in FavoritesGroups order, whose subtree holds the favorite. A
		/// favorite kept in two groups therefore needs two calls.
		/// </summary>
		public bool RemoveFavoriteHereOrBelow(IAbleToBeFavorite ableToBeFavorite)
		{
			if (RemoveFavorite(ableToBeFavorite))
			{
				return true;
			}
			foreach (var favoritesGroup in _favoritesStructureItem.FavoritesGroups)
			{
				if (favoritesGroup.RemoveFavoriteHereOrBelow(ableToBeFavorite))
				{
					return true;
				}
			}
			return false;
		}
	}
}
