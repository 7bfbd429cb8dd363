/*
 * Supplies the favorites tree's structure. The children of a catalog or group are its groups and,
 * when the tree options include ShowFavorites, its favorites. Parents lead from a group to its
 * parent group or catalog, and from a favorite to the items that own it.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites.TreeView
{
	internal class FavoritesTreeIterator : TreeIterator
	{
		readonly ISecurityModelRegistry _registry;
		readonly IFavoritesCatalog _favoritesCatalog;
		readonly FavoritesTree _favoritesTree;

		public FavoritesTreeIterator(ISecurityModelRegistry registry, IFavoritesCatalog favoritesCatalog, FavoritesTree favoritesTree)
		{
			_registry = registry;
			_favoritesCatalog = favoritesCatalog;
			_favoritesTree = favoritesTree;
		}

		public override void GetChildren(TreeElement treeElement, IIdentificable innerObject, List<IIdentificable> children)
		{
			if (innerObject is IFavoritesStructureItem favoritesStructureItem)
			{
				// Groups are added before favorites, and each set is sorted by name, so groups
				// stay above favorites. Objects that are not structure items get no children.
				children.AddRange(favoritesStructureItem.FavoritesGroups.OrderBy(item => item.Name));

				if (_favoritesTree.FavoritesTreeOptions.HasFlag(FavoritesTreeOptions.ShowFavorites))
				{
					children.AddRange(favoritesStructureItem.Favorites.OrderBy(item => item.Name));
				}
			}
		}

		public override void GetParents(IIdentificable innerObject, List<IIdentificable> parents)
		{
			if (innerObject is IFavoritesGroup favoritesGroup)
			{
				var parentGroup = favoritesGroup.ParentGroup;
				if (parentGroup != null)
				{
					parents.Add(parentGroup);
				}
				else
				{
					parents.Add(favoritesGroup.ParentCatalog);
				}
			}
			if (_favoritesTree.FavoritesTreeOptions.HasFlag(FavoritesTreeOptions.ShowFavorites))
			{
				if (innerObject is IAbleToBeFavorite favorite)
				{
					// A favorite can sit in several groups, so every owning item is returned as a
					// parent. With ShowFavorites off, favorites get no parents.
					parents.AddRange(favorite.OwnerFavoritesStructureItem);
				}
			}
		}
	}
}
