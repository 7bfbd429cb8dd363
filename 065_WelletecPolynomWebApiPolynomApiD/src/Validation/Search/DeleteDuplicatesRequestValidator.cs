/*
 * Rejects a duplicates-deletion request whose DuplicateItems is null or holds no items, and checks
 * nothing else.
 */
using Welletec.Polynom.Web.Api.Models.Search;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Search;

public class DeleteDuplicatesRequestValidator : AbstractValidator<DeleteDuplicatesRequest>
{
    public DeleteDuplicatesRequestValidator()
    {
        RuleFor(x => x.DuplicateItems).NotEmpty();
    }
}
