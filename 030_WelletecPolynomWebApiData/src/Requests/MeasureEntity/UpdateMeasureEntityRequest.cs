using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureEntity;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.MeasureEntity;

/// <inheritdoc cref="IUpdateMeasureEntityRequest"/>
public class UpdateMeasureEntityRequest : UpdateRequest, IUpdateMeasureEntityRequest
{
    /// <inheritdoc/>
    public Optional<string> Name { get; set; }

    /// <inheritdoc/>
    public Optional<string> Code { get; set; }

    /// <inheritdoc/>
    public Optional<IIdentifiableObject> BasicUnit { get; set; }
}
