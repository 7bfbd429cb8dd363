using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureUnit;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.MeasureUnit;

/// <inheritdoc cref="IGetByCodeMeasureUnitRequest"/>
public class GetByCodeMeasureUnitRequest : GetByCodeRequest, IGetByCodeMeasureUnitRequest
{
    /// <inheritdoc/>
    public string StorageName { get; set; }
}
