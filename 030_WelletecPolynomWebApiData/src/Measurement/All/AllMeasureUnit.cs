/*
 * A unit of measure as listed under its entity: Uid, codes, designations, a basic-unit flag, and a
 * factor and offset relative to the basic unit.
 */
#region using

using System;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

#endregion

namespace Welletec.Polynom.Web.Api.Data.Measurement.All;

public class AllMeasureUnit : NamedObject, IHaveCode
{
    /// <summary>
    /// Starts as Guid.Empty until a real identifier is assigned.
    /// </summary>
    public Guid Uid { get; set; } = Guid.Empty;

    public string Code { get; set; } = null!;

    public bool IsBasic { get; set; }

    public string Designation { get; set; } = null!;

    public double FromBasicFactor { get; set; }

    public double FromBasicOffset { get; set; }

    public string CodeOkei { get; set; } = null!;

    public string InternationalDesignationOkei { get; set; } = null!;

    public string InternationalLiteralDesignation { get; set; } = null!;

    public string LiteralDesignation { get; set; } = null!;

    /// <summary>
    /// Static, so it belongs to the type rather than to any unit, and JsonIgnore keeps it out of
    /// serialized data.
    /// </summary>
    [JsonIgnore]
    public static Guid DimensionlessMeasureUnitGuid = Guid.Parse("487d5498-fdaf-4596-b1cb-8352fbdcf067");
}
