/*
 * Rejects a duplicates-replacement request whose DuplicateItems is null or holds no items, and
 * checks nothing else.
 */
using Welletec.Polynom.Web.Api.Models.Search;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Search;

public class ReplaceDuplicatesRequestValidator : AbstractValidator<ReplaceDuplicatesRequest>
{
    public ReplaceDuplicatesRequestValidator()
    {
        RuleFor(x => x.DuplicateItems).NotEmpty();
    }
}
