namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners.Container;

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;

/// <inheritdoc cref="IMeasureEntityContainer"/>
public class MeasureEntityContainer : IMeasureEntityContainer
{
    /// <inheritdoc />
    public IAbleMeasureEntities MeasureEntities { get; set; } = new AbleMeasureEntities();

    /// <inheritdoc />
    public IAbleMeasureUnits MeasureUnits { get; set; } = new AbleMeasureUnits();
}
