using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureUnit;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.MeasureUnit;

/// <inheritdoc cref="IGetByEntityMeasureUnitRequest"/>
public class GetByEntityMeasureUnitRequest : IdentifierRequest, IGetByEntityMeasureUnitRequest
{
    /// <inheritdoc/>
    public string StorageName { get; set; }
}
