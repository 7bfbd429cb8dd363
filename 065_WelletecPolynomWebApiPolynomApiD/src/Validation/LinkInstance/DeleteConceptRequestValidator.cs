/*
 * Requires the link instance id and the concept id both to be greater than zero.
 */
using Welletec.Polynom.Web.Api.Models.LinkInstance;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.LinkInstance;

/// <summary>
/// Валидация <see cref="DeleteConceptRequest"/>.
/// </summary>
public class DeleteConceptRequestValidator : AbstractValidator<DeleteConceptRequest>
{
    public DeleteConceptRequestValidator()
    {
        RuleFor(x => x.LinkInstanceId).NotEmpty().GreaterThan(0);
        // Uses the same pair of checks as the link instance id, so both 0 and negative ids are
        // rejected.
        RuleFor(x => x.ConceptId).NotEmpty().GreaterThan(0);
    }
}
