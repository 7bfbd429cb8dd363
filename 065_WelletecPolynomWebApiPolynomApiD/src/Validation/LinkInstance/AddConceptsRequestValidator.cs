/*
 * Rejects add-concepts requests that lack a positive link instance id or a non-null list of
 * concept ids in which every id is positive.
 */
using Welletec.Polynom.Web.Api.Models.LinkInstance;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.LinkInstance;

/// <summary>
/// Валидация <see cref="AddConceptsRequest"/>.
/// </summary>
public class AddConceptsRequestValidator : AbstractValidator<AddConceptsRequest>
{
    public AddConceptsRequestValidator()
    {
        RuleFor(x => x.LinkInstanceId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.ConceptIds).NotNull();
        // Each element is checked on its own: an empty list passes, while a list such as [4, 0]
        // fails on its second element.
        RuleForEach(x => x.ConceptIds).NotEmpty().GreaterThan(0);
    }
}
