/*
 * Declares a collection of measure units, exposed as the typed Units list and through
 * IRefCollection as a reference collection of IMeasureUnit.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Models;
using Welletec.Polynom.Web.Api.Data.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;

[JsonDerivedType(typeof(AbleMeasureUnits))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface IAbleMeasureUnits : IRefCollection<IMeasureUnit>
{
    List<IMeasureUnit> Units { get; set; }
}
