using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureUnit;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.MeasureUnit;

/// <inheritdoc cref="IGetByIdMeasureUnitRequest"/>
public class GetByIdMeasureUnitRequest : GetByIdRequest, IGetByIdMeasureUnitRequest
{
    /// <inheritdoc/>
    public string StorageName { get; set; }
}
