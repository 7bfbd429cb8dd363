/*
 * Contract for a favorites group: a classifiable group with a description that sits in the same
 * favorites structure as catalogs.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Favorites;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(FavoritesGroup))]
public interface IFavoritesGroup : IClassifiableGroup, IHaveDescription, IStructureItem, IFavoritesStructureItem
{
   /// <summary>
   /// Nullable, so null stays distinct from false; the catalog contract declares the same member.
   /// </summary>
   bool? IsEntry { get; set; }
}
