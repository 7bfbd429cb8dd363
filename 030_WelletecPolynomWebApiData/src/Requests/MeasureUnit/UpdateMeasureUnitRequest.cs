using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureUnit;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.MeasureUnit;

/// <inheritdoc cref="IUpdateMeasureUnitRequest"/>
public class UpdateMeasureUnitRequest : UpdateRequest, IUpdateMeasureUnitRequest
{
    /// <inheritdoc/>
    public Optional<string> Name { get; set; } = null;

    public Optional<string> Code { get; set; }

    /// <inheritdoc/>
    public Optional<string> Designation { get; set; } = null;

    /// <inheritdoc/>
    public Optional<string> CodeOkei { get; set; } = null;

    /// <inheritdoc/>
    public Optional<string> InternationalDesignationOkei { get; set; } = null;

    /// <inheritdoc/>
    public Optional<string> InternationalLiteralDesignation { get; set; } = null;

    /// <inheritdoc/>
    public Optional<string> LiteralDesignation { get; set; } = null;

    /// <summary>
    /// Like Code, this field has no null initializer and keeps Optional's default value.
    /// </summary>
    public Optional<double> FromBasicFactor { get; set; }

    /// <summary>
    /// Only this field is a plain nullable double rather than Optional, so null is its sole unset
    /// state.
    /// </summary>
    public double? FromBasicOffset { get; set; }
}
