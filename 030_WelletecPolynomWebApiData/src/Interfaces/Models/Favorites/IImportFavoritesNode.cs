/*
 * Contract for an imported favorites node with id, name, icon, applicability, a system-object flag
 * and classification access rights.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Favorites;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ImportFavoritesNode))]
public interface IImportFavoritesNode : IHaveId, INamedObject, IHaveIcon, ICanBeSystemObject, IClassificationAccessRight,
                                        IHaveApplicability
{
   /// <summary>
   /// Points upward through an identifiable reference, unlike the import item tree, which holds its
   /// children.
   /// </summary>
   IIdentifiableObject Parent { get; set; }
}
