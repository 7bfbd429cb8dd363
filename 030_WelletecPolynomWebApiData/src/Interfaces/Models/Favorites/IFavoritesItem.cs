/*
 * Contract for a single favorites entry that is named, classified and access-controlled; unlike
 * catalogs and groups, it does not extend the shared favorites-structure interface.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Favorites;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(FavoritesItem))]
public interface IFavoritesItem : IClassifiableObject, IHaveApplicability, IHaveName, IAccessControlObject
{
   /// <summary>
   /// Holds only an identifiable reference to the owning group, not the group itself.
   /// </summary>
   IIdentifiableObject OwnerGroup { get; set; }

   /// <summary>
   /// Same member shape as the catalog's Path.
   /// </summary>
   List<INamedObject> Path { get; set; }
}
