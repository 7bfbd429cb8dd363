using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureUnit;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.MeasureUnit;

/// <inheritdoc cref="IUpdateMeasureUnitRequest"/>
public class UpdateMeasureUnitRequest : UpdateRequest, IUpdateMeasureUnitRequest
{
    /// <inheritdoc/>
    public Optional<string> Name { get; set; }

    public Optional<string> Code { get; set; }

    /// <inheritdoc/>
    public Optional<string> Designation { get; set; }

    /// <inheritdoc/>
    public Optional<string> CodeOkei { get; set; }

    /// <inheritdoc/>
    public Optional<string> InternationalDesignationOkei { get; set; }

    /// <inheritdoc/>
    public Optional<string> InternationalLiteralDesignation { get; set; }

    /// <inheritdoc/>
    public Optional<string> LiteralDesignation { get; set; }

    /// <summary>
    /// Like the other Optional fields, this one keeps Optional's unset default unless the body carries it.
    /// </summary>
    public Optional<double> FromBasicFactor { get; set; }

    /// <summary>
    /// Only this field is a plain nullable double rather than Optional, so null is its sole unset
    /// state.
    /// </summary>
    public double? FromBasicOffset { get; set; }
}
