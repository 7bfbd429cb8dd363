/*
 * Creates and finds the persistent data behind favorites catalogs and groups, and wraps that data
 * in model objects. To create one, it builds a name-to-value state dictionary, has the core object
 * manager create a persistent record from it, and passes the record to the favorites factory.
 * Lookups by id search the runtime implementors of the matching data interface, while lookups by
 * data go straight to the factory.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites
{
	public class FavoritesPackageRegistry : ModelRegistry, IFavoritesPackageRegistry
	{
		private readonly IFavoritesPackageFactory _modelObjectsFactory;

		public FavoritesPackageRegistry(IFavoritesPackageFactory modelObjectsFactory, ICoreObjectManager objectManager)
			: base(modelObjectsFactory, objectManager)
		{
			_modelObjectsFactory = modelObjectsFactory;
		}

		#region IFavoritesPackageRegistryMethods

		/// <summary>
		/// The structure item decides where the group goes. A catalog gives a top-level group with
		/// Catalog set and no parent. A group gives a nested group whose Catalog is null. Anything
		/// else leaves both null.
		/// </summary>
		public IFavoritesGroup CreateFavoritesGroup(Guid id, IFavoritesStructureItem structureItem, string name)
		{
			var catalog = structureItem as IFavoritesCatalog;
			var parentNode = structureItem as IFavoritesGroup;

			return CreateFavoritesGroup(id, catalog, parentNode, name);
		}

		public IFavoritesGroup CreateFavoritesGroup(IFavoritesStructureItem structureItem, string name)
		{
			// New group ids come from CombGuidHelper, whereas catalogs get a plain Guid.NewGuid.
			return CreateFavoritesGroup(CombGuidHelper.NewGuid(), structureItem, name);
		}

		/// <summary>
		/// The state stores the user options' data, which links the new catalog to those options.
		/// </summary>
		public IFavoritesCatalog CreateFavoritesCatalog(IUserOptions userOptions)
		{
			var catalogObjectState = new Dictionary<string, object>
			{
				{ "Id", Guid.NewGuid() },
				{ "UserOptions", userOptions.Data },
			};
			var favoritesCatalogData = _objectManager.Create<FavoritesCatalogData>(CoreObjectStorageType.Persistent, catalogObjectState);
			return _modelObjectsFactory.CreateFavoritesCatalog(favoritesCatalogData);
		}

		/// <summary>
		/// For a nested group, Catalog and WhereRootNode are both null and only ParentNode refers
		/// to the owner, so only top-level groups are tied to the catalog directly.
		/// </summary>
		IFavoritesGroup CreateFavoritesGroup(Guid id, IFavoritesCatalog catalog, IFavoritesGroup parentNode, string name)
		{
			var groupObjectState = new Dictionary<string, object>
			{
				{ "Id", id },
				{ "Name", name },
				{ "Catalog", catalog?.Data },
				// A top-level group is also its catalog's root node (the catalog's FavoritesGroups).
				{ "WhereRootNode", catalog?.Data },
				{ "ParentNode",  parentNode?.Data },
			};
			var favoritesGroupData = _objectManager.Create<FavoritesGroupData>(CoreObjectStorageType.Persistent, groupObjectState);
			return _modelObjectsFactory.CreateFavoritesGroup(favoritesGroupData);
		}

		public IFavoritesPackageFactory ModelObjectsFactory => (IFavoritesPackageFactory)base.ModelObjectsFactory;
		public IAbleToBeFavorite? GetAbleToBeFavorite(Guid id)
		{
			// Searches across every runtime implementor of the favorite data interface, not one
			// fixed class.
			return (IAbleToBeFavorite?)GetAbleToHaveIdObject(id, IAbleToBeFavoriteDataProxy.RunTimeInterface().Implementors);
		}

		public IAbleToBeFavorite? GetAbleToBeFavorite(IAbleToBeFavoriteData data)
		{
			return (IAbleToBeFavorite?)_modelObjectsFactory.Create(data);
		}

		public IFavoritesCatalog? GetFavoritesCatalog(Guid id)
		{
			return (IFavoritesCatalog?)GetAbleToHaveIdObject(id, IFavoritesCatalogDataProxy.RunTimeInterface().Implementors); 
		}

		public IFavoritesCatalog? GetFavoritesCatalog(IFavoritesCatalogData data)
		{
			return _modelObjectsFactory.CreateFavoritesCatalog(data);
		}

		public IFavoritesGroup? GetFavoritesGroup(Guid id)
		{
			return (IFavoritesGroup?)GetAbleToHaveIdObject(id, IFavoritesGroupDataProxy.RunTimeInterface().Implementors);
		}

		public IFavoritesGroup? GetFavoritesGroup(IFavoritesGroupData data)
		{
			return _modelObjectsFactory.CreateFavoritesGroup(data);
		}

		#endregion IFavoritesPackageRegistryMethods
	}
}
