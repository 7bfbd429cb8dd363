using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Favorites;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Favorites;

/// <inheritdoc />
public class ImportFavoritesRequest : WebApiRequest, IImportFavoritesRequest
{
    /// <inheritdoc />
    public string XmlBase64 { get; set; } = string.Empty;
}
