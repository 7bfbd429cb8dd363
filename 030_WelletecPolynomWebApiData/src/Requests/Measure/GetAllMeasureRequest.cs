using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Measure;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Measure;

/// <inheritdoc cref="IGetAllMeasureRequest"/>
public class GetAllMeasureRequest : WebApiRequest, IGetAllMeasureRequest
{
    /// <inheritdoc/>
    public string StorageName { get; set; }
}
