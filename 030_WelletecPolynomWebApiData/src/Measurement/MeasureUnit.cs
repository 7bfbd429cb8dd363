/*
 * A unit of measure with Uid, codes, designations, a basic-unit flag, a factor and offset relative
 * to the basic unit, and a reference to its measure entity.
 */
#region using

using System;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

#endregion

namespace Welletec.Polynom.Web.Api.Data.Measurement;

public class MeasureUnit : NamedObject, IHaveCode
{
    public Guid Uid { get; set; }

    public string Code { get; set; } = null!;

    public bool IsBasic { get; set; }

    public string Designation { get; set; } = null!;

    public double FromBasicFactor { get; set; }

    public double FromBasicOffset { get; set; }

    /// <summary>
    /// Only a reference to the entity; declared non-nullable but starts null, so it must be
    /// assigned.
    /// </summary>
    public IdentifiableObject MeasureEntity { get; set; } = null!;

    public string CodeOkei { get; set; } = null!;

    public string InternationalDesignationOkei { get; set; } = null!;

    public string InternationalLiteralDesignation { get; set; } = null!;

    public string LiteralDesignation { get; set; } = null!;

    /// <summary>
    /// Static, so it is shared by the type rather than held per unit, and JsonIgnore keeps it out
    /// of serialized data.
    /// </summary>
    [JsonIgnore]
    public static Guid DimensionlessMeasureUnitGuid = Guid.Parse("487d5498-fdaf-4596-b1cb-8352fbdcf067");
}
