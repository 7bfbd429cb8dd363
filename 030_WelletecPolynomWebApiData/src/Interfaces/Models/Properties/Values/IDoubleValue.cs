/*
 * Holds a numeric value together with a DoublePropertyMode, an optional minimum and maximum, lower
 * and upper tolerances, and a measure unit. Every number is nullable, so each one can be absent
 * independently of the others.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(DoubleValue))]
public interface IDoubleValue
{
    DoublePropertyMode Mode { get; set; }
    double? Value { get; set; }

    double? MinValue { get; set; }
    double? MaxValue { get; set; }

    double? LowerTolerance { get; set; }
    double? UpperTolerance { get; set; }

    /// <summary>
    /// The unit is stored as an identifiable reference rather than embedded as a full object.
    /// </summary>
    IIdentifiableObject? MeasureUnit { get; set; }
}
