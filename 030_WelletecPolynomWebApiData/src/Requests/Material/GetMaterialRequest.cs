using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Material;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Material;

/// <inheritdoc cref="IGetMaterialRequest"/> 
public class GetMaterialRequest : WebApiRequest, IGetMaterialRequest
{
    /// <inheritdoc/>
    public IIdentifiableObject Assortment { get; set; }

    /// <inheritdoc/>
    public string? FilterString { get; set; }
}
