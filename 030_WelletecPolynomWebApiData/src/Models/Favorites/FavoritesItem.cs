/*
 * One favorites entry, a classifiable object extended with an applicability, an optional Id and an
 * optional reference to its owning group.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;
using Welletec.Polynom.Web.Api.Data.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Models.Favorites;

public class FavoritesItem : ClassifiableObject, IFavoritesItem
{
    /// <summary>
    /// Each read creates a new item, with Applicability already set to Revision.
    /// </summary>
    public new static IFavoritesItem DefaultObject => new FavoritesItem();

    #region IApplicableObject

    /// <summary>
    /// Initialised to Revision, so an item that is never set explicitly applies at revision level.
    /// </summary>
    public Applicability Applicability { get; set; } = Applicability.Revision;

    #endregion

    #region IFavoritesItem

    public string? Id { get; set; }

    /// <summary>
    /// Null when the item has no owner group.
    /// </summary>
    public IIdentifiableObject? OwnerGroup { get; set; }

    #endregion
}
