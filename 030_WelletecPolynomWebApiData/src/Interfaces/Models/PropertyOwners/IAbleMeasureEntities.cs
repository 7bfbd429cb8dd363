/*
 * Declares a collection of measure entities. It is exposed both as the typed Entities list and,
 * through its IRefCollection base, as a reference collection of IMeasureEntity.
 * AbleMeasureEntities is the registered JSON type.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Data.Models;
using Welletec.Polynom.Web.Api.Data.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;

[JsonDerivedType(typeof(AbleMeasureEntities))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface IAbleMeasureEntities : IRefCollection<IMeasureEntity>
{
    List<IMeasureEntity> Entities { get; set; }
}
