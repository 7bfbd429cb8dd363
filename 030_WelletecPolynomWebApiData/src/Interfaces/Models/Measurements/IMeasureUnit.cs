/*
 * Reference-based measure unit tied to its entity through an IIdentifiableObject, with numeric
 * conversion values and several designations. MeasureUnit is the registered subtype.
 */
using System;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Measurements;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(MeasureUnit))]
public interface IMeasureUnit : INamedObject, IHaveId, IHaveCode, IAccessControlObject
{
    Guid Uid { get; set; }
    bool IsBasic { get; set; }
    string Designation { get; set; }
    /// <summary>
    /// Stored as double, unlike the string pair on IAllMeasureUnit.
    /// </summary>
    double FromBasicFactor { get; set; }
    double FromBasicOffset { get; set; }
    /// <summary>
    /// Back-reference to the owning entity, whose BasicUnit in turn refers to a unit.
    /// </summary>
    IIdentifiableObject MeasureEntity { get; set; }

    string CodeOkei { get; set; }
    string InternationalDesignationOkei { get; set; }
    string InternationalLiteralDesignation { get; set; }
    string LiteralDesignation { get; set; }
}
