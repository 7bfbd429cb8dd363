using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Favorites;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Favorites;

/// <inheritdoc />
public class FavoritesGroupRequest : WebApiRequest, IFavoritesGroupRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? Group { get; set; }

    /// <inheritdoc />
    public string? FilterString { get; set; }

    /// <inheritdoc />
    public bool? FoldersOnly { get; set; }
}
