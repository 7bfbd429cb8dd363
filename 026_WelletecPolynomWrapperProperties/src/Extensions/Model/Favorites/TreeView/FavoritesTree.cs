/*
 * Presents a favorites catalog as a virtual tree rooted at that catalog. The tree builds a name
 * filter at construction and creates an iterator on first use, both over the same registry and
 * catalog. The iterator supplies children and parents, SubscribeChildren registers change
 * publishers for each node's groups and favorites, and the catalog node is shown under a resource
 * string instead of the base display value.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Favorites;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites.TreeView
{
	/// <summary>
	/// Дерево избранных ит-штук
	/// </summary>
	[LocationProducer(Id = "{FF6504C7-610E-4117-A2BC-1993E2DF356A}")]
	public class FavoritesTree : CommonTree
	{
		public FavoritesTree(ISecurityModelRegistry registry,
			ISubscriptionsManager subscriptionsManager,
			IFavoritesCatalog favoritesCatalog,
			FavoritesTreeOptions favoritesTreeOptions)

			: base(registry,
				  subscriptionsManager,
				  favoritesCatalog,
				  registry.CommonModelRegistry.ObjectIdGenerator,
				  nameof(FavoritesTree))
		{
			_registry = registry;
			_favoritesCatalog = favoritesCatalog;
			FavoritesTreeOptions = favoritesTreeOptions;

			// The filter is built after _registry and _favoritesCatalog are assigned, since it
			// receives both along with this tree.
			CoreFilter = new FavoritesTreeFilter(_registry,
				this,
				_favoritesCatalog);
		}

		public FavoritesTreeOptions FavoritesTreeOptions { get; }

		public static ILocationProducer GetLocationProducer(object registry)
		{
			// A registry that is not an IPropertiesModelRegistry yields null instead of a
			// producer.
			if (registry is not IPropertiesModelRegistry propertiesModelRegistry)
			{
				return null;
			}
			var securityModelRegistry = propertiesModelRegistry.SecurityModelRegistry;
			// The tree is built for the current user's catalog with ShowFavorites set and no
			// subscriptions manager.
			var currentUserOptions = securityModelRegistry.SecurityManager.CurrentUser.Options;
			var favoritesCatalog = currentUserOptions.FavoritesCatalog;
			return new FavoritesTree(securityModelRegistry, null, (IFavoritesCatalog)favoritesCatalog, FavoritesTreeOptions.ShowFavorites);
		}

		readonly ISecurityModelRegistry _registry;
		readonly IFavoritesCatalog _favoritesCatalog;

		FavoritesTreeIterator _iterator;
		/// <summary>
		/// Created on first access and then reused for the life of the tree.
		/// </summary>
		public override ITreeIterator Iterator => _iterator ??= new FavoritesTreeIterator(_registry, _favoritesCatalog, this);

		public override CoreVirtualTreeFilter CoreFilter { get; }

		protected override void SubscribeChildren(TreeElement element, IIdentificable innerObject)
		{
			// Each collection and every item in it are passed as publishers, so the element is
			// registered with the lists and with each single group or favorite. Objects that are
			// not structure items get an empty list.
			var publishers = new List<IPublisher>();
			if (innerObject is IFavoritesStructureItem favoritesStructureItem)
			{
				var favoritesGroups = favoritesStructureItem.FavoritesGroups;
				publishers.Add(favoritesGroups);
				publishers.AddRange(favoritesGroups);
				var favorites = favoritesStructureItem.Favorites;
				publishers.Add(favorites);
				publishers.AddRange(favorites);
			}
			element.SubscribeChildren(publishers);
		}

		public override string GetDisplayValue(object @object)
		{
			if (@object is IFavoritesCatalog)
			{
				return StringResources.Favorites;
			}
			return base.GetDisplayValue(@object);
		}
	}
}
