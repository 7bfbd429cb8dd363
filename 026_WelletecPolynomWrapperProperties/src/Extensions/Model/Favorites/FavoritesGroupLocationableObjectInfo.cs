/*
 * Describes where a favorites group can be shown. The favorites tree is the only location
 * producer, and both the default location and the single possible location point to that tree with
 * the group itself as the object path.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites
{
	internal class FavoritesGroupLocationableObjectInfo : LocationableObjectInfo
	{
		public FavoritesGroupLocationableObjectInfo(ILocateableApiObject locateableApiObject) : base(locateableApiObject)
		{
		}

		internal IFavoritesGroup FavoritesGroup => (IFavoritesGroup)LocateableApiObject;

		public override Location DefaultLocation => new Location(typeof(FavoritesTree), new[] { LocateableApiObject });

		public override IEnumerable<Type> GetLocationProducers()
		{
			return new[] { typeof(FavoritesTree) };
		}

		/// <summary>
		/// The locationProducer argument is not consulted, so any type gets the same one-entry
		/// list.
		/// </summary>
		public override IEnumerable<Location> GetPossibleLocations(Type locationProducer)
		{
			var res = new List<Location>
			{
				new(typeof(FavoritesTree), new ILocateableApiObject[] { FavoritesGroup })
			};
			return res;
		}
	}
}
