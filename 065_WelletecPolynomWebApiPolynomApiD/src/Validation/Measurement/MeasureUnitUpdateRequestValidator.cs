/*
 * Requires a positive object id; the remaining rules carry no validators, so the request passes
 * whatever the other fields hold.
 */
using Welletec.Polynom.Web.Api.Models.Measurement;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Measurement;

/// <summary>
/// Валидация <see cref="MeasureUnitUpdateRequest"/>.
/// </summary>
public class MeasureUnitUpdateRequestValidator : AbstractValidator<MeasureUnitUpdateRequest>
{
    public MeasureUnitUpdateRequestValidator()
    {
        // 0 is rejected by NotEmpty, -3 by GreaterThan, and 1 passes.
        RuleFor(x => x.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.Name);
        RuleFor(x => x.Code);
        RuleFor(x => x.Designation);
        // With no validators attached, a factor of 0 or a negative offset is accepted.
        RuleFor(x => x.FromBasicFactor);
        RuleFor(x => x.FromBasicOffset);
        RuleFor(x => x.CodeOkei);
        RuleFor(x => x.InternationalDesignationOkei);
        RuleFor(x => x.InternationalLiteralDesignation);
        RuleFor(x => x.LiteralDesignation);
    }
}
