/*
 * Unit record in the code-based measurement listing, holding designations and conversion values;
 * AllMeasureUnit is its registered subtype.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Measurements.All;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(AllMeasureUnit))]
public interface IAllMeasureUnit : IHaveName, IHaveCode, IHaveDescription
{
    public bool IsBasic { get; set; }
    public string Designation { get; set; }
    /// <summary>
    /// Factor and offset are strings here but double on IMeasureUnit, so copying between the two
    /// needs parsing or formatting with an agreed number format.
    /// </summary>
    public string FromBasicFactor { get; set; }
    public string FromBasicOffset { get; set; }
    public string CodeOkei { get; set; }
    public string InternationalDesignationOkei { get; set; }
    public string InternationalLiteralDesignation { get; set; }
    public string LiteralDesignation { get; set; }
}
