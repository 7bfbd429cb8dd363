using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureEntity;

namespace Welletec.Polynom.Web.Api.Data.Requests.MeasureEntity;

/// <inheritdoc cref="IGetAllMeasureEntityRequest"/>
public class GetAllMeasureEntityRequest : IGetAllMeasureEntityRequest
{
    /// <inheritdoc/>
    public string StorageName { get; set; }
}
