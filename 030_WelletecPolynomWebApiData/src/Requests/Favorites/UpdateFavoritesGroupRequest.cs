using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Favorites;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Favorites;

/// <inheritdoc />
public class UpdateFavoritesGroupRequest : IdentifierRequest, IUpdateFavoritesGroupRequest
{
    /// <inheritdoc />
    public string? Name { get; set; }
}
