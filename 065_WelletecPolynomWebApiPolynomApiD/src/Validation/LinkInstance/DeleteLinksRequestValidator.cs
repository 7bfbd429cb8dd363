/*
 * Requires a positive link definition end id and element id, plus a non-null list of ids to unlink
 * in which every element is positive.
 */
using Welletec.Polynom.Web.Api.Models.LinkInstance;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.LinkInstance;

/// <summary>
/// Валидация <see cref="DeleteLinksRequest"/>.
/// </summary>
public class DeleteLinksRequestValidator : AbstractValidator<DeleteLinksRequest>
{
    public DeleteLinksRequestValidator()
    {
        RuleFor(x => x.LinkDefinitionEndId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.ElementId).NotEmpty().GreaterThan(0);
        // NotNull reports a missing list; an empty list passes, and RuleForEach then has no
        // element to check.
        RuleFor(x => x.ElementToLinkIds).NotNull();
        RuleForEach(x => x.ElementToLinkIds).NotEmpty().GreaterThan(0);
    }
}
