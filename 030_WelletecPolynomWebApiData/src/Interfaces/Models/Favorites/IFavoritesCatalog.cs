/*
 * Contract for a favorites catalog node that combines classification, structure and the
 * favorites-structure interface it shares with groups.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Favorites;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;

/// <summary>
/// A value of another runtime type is serialized with this interface's members instead of failing,
/// and no type discriminator is written.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(FavoritesCatalog))]
public interface IFavoritesCatalog : IClassifiableObject, IStructureItem, IFavoritesStructureItem
{
   /// <summary>
   /// Nullable, so null stays distinct from false.
   /// </summary>
   bool? IsEntry { get; set; }

   int Count { get; set; }

   List<INamedObject> Path { get; set; }
}
