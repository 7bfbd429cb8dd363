/*
 * Requires a positive link definition end id and element id, plus a non-null list of ids to link
 * in which every element is positive.
 */
using Welletec.Polynom.Web.Api.Models.LinkInstance;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.LinkInstance;

/// <summary>
/// Валидация <see cref="LinkElementsRequest"/>.
/// </summary>
public class LinkElementsRequestValidator : AbstractValidator<LinkElementsRequest>
{
    public LinkElementsRequestValidator()
    {
        RuleFor(x => x.LinkDefinitionEndId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.ElementId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.ElementToLinkIds).NotNull();
        // For the ids [3, 0], the second element is rejected and the first passes.
        RuleForEach(x => x.ElementToLinkIds).NotEmpty().GreaterThan(0);
    }
}
