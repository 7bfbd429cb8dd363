using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureEntity;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.MeasureEntity;

/// <inheritdoc cref="IGetByUidMeasureEntityRequest"/>
public class GetByUidMeasureEntityRequest : GetByUidRequest, IGetByUidMeasureEntityRequest
{
    /// <inheritdoc/>
    public string StorageName { get; set; }
}
