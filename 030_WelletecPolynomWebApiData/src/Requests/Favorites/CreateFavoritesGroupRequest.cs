using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Favorites;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Favorites;

/// <inheritdoc />
public class CreateFavoritesGroupRequest : WebApiRequest, ICreateFavoritesGroupRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? Parent { get; set; }

    /// <inheritdoc />
    public string? Name { get; set; }
}
