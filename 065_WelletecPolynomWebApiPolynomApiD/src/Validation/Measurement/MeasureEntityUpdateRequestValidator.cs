/*
 * Requires only a non-empty object id; the name, code and basic unit rules carry no validators, so
 * any value passes for them.
 */
using Welletec.Polynom.Web.Api.Models.Measurement;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Measurement;

/// <summary>
/// Валидация <see cref="MeasureEntityUpdateRequest"/>.
/// </summary>
public class MeasureEntityUpdateRequestValidator : AbstractValidator<MeasureEntityUpdateRequest>
{
    public MeasureEntityUpdateRequestValidator()
    {
        // Only emptiness is checked; no lower bound is set here.
        RuleFor(x => x.ObjectId).NotEmpty();
        RuleFor(x => x.Name);
        RuleFor(x => x.Code);
        RuleFor(x => x.BasicUnit);
    }
}
