/*
 * Root of the code-based measurement listing: Entities holds every IAllMeasureEntity, and each of
 * those carries its own units. AllMeasurement is the registered subtype.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Measurements.All;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(AllMeasurement))]
public interface IAllMeasurement
{
    List<IAllMeasureEntity> Entities { get; set; }
}
