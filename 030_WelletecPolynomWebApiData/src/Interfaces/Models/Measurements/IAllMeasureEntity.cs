/*
 * Code-based measure entity that carries its full unit list; AllMeasureEntity is the registered
 * subtype.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Measurements.All;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(AllMeasureEntity))]
public interface IAllMeasureEntity : IHaveCode, IHaveName, IIdentifiableObject
{
    /// <summary>
    /// Unlike IMeasureEntity.BasicUnit, this is a plain code string rather than an object
    /// reference.
    /// </summary>
    string BasicUnitCode { get; set; }
    List<IAllMeasureUnit> Units { get; set; }
}
