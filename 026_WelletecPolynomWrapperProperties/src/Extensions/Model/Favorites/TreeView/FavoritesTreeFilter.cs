/*
 * Lets the favorites tree be filtered by name. It declares favorites groups and every favorite
 * data class as filterable through their Name member. It answers class or identifier queries by
 * flattening the catalog's whole hierarchy into one list and filtering that list.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites.TreeView
{
	public sealed class FavoritesTreeFilter : CoreVirtualTreeFilter
	{
		readonly ISecurityModelRegistry _modelRegistry;
		readonly IFavoritesCatalog _favoritesCatalog;

		public FavoritesTreeFilter(ISecurityModelRegistry modelRegistry, FavoritesTree tree, IFavoritesCatalog favoritesCatalog)
			: base(modelRegistry, tree)
		{
			_modelRegistry = modelRegistry;
			_favoritesCatalog = favoritesCatalog;
			// The group class is registered explicitly. Favorite classes are added from the
			// runtime implementors of the favorite data interface, each with the same Name-only
			// mapping.
			SupportedTypesWithFilteringMemberNames = new()
			{
				{
					FavoritesGroupData.RunTimeClass(),
					new Dictionary<TreeFilterOptions, IList<string>>
					{
						{ TreeFilterOptions.Name, new List<string> { "Name" } },
					}
				},
			};
			foreach (var item in IAbleToBeFavoriteDataProxy.RunTimeInterface().Implementors)
			{
				SupportedTypesWithFilteringMemberNames.Add(item, new Dictionary<TreeFilterOptions, IList<string>>
				{
					{ TreeFilterOptions.Name, new List<string> { "Name" } },
				});
			}
		}

		public override Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>> SupportedTypesWithFilteringMemberNames { get; }

		public override IReadOnlyList<TreeFilterOptions> GetAvailableTreeFilterOptions()
		{
			// Name is the only option offered, which matches the single mapping given to each
			// class above.
			return new List<TreeFilterOptions> { TreeFilterOptions.Name };
		}

		protected override IList<IModelObject> GetObjectsByClass(IRunTimeClass @class)
		{
			var allFavorites = new List<IModelObject>();
			FillAllFavorites(_favoritesCatalog, allFavorites);

			// Groups are in the flattened list too, so asking for the group class returns groups.
			// Favorites kept in several groups appear once per group in the result.
			return allFavorites
				.Where(favorite => favorite.TypeId == @class.TypeId)
				.ToList();
		}

		protected override IList<IModelObject> GetObjectsByClass(IRunTimeClass @class, IEnumerable<CoreObjectIdentifier> itemsIdentifiers)
		{
			var allFavorites = new List<IModelObject>();
			FillAllFavorites(_favoritesCatalog, allFavorites);

			// Matching here is by identifier alone; the class argument does not narrow the result.
			return allFavorites
				.Where(favorite => itemsIdentifiers.Contains(favorite.Identifier))
				.ToList();
		}

		/// <summary>
		/// Walks depth-first starting below the given item; favorites held directly by the
		/// catalog are collected as well. A favorite kept in several groups is added once per group.
		/// </summary>
		private void FillAllFavorites(IFavoritesStructureItem favoritesGroupOwner, List<IModelObject> allFavorites)
		{
			// Example: take a catalog holding favorite F and group G, where G holds favorite H and
			// subgroup S. The list becomes [F, G, H, S], followed by S's favorites and subgroups.
			if (favoritesGroupOwner is IFavoritesCatalog favoritesCatalog)
				allFavorites.AddRange(favoritesCatalog.Favorites);
			foreach (var favoritesGroup in favoritesGroupOwner.FavoritesGroups)
			{
				allFavorites.Add(favoritesGroup);
				allFavorites.AddRange(favoritesGroup.Favorites);
				FillAllFavorites(favoritesGroup, allFavorites);
			}
		}
	}
}
