using Welletec.Polynom.Web.Api.Models.RestrictedLists;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.RestrictedLists;

public class RestrictedListGetAllRequestValidator : AbstractValidator<RestrictedListGetAllRequest>
{
    public RestrictedListGetAllRequestValidator()
    {
        RuleFor(x => x.PageNumber).NotEmpty().GreaterThan(0);
        // A page size of zero passes, unlike the page number, which must be at least 1.
        RuleFor(x => x.PageSize).NotNull().GreaterThanOrEqualTo(0);
        RuleFor(x => x.FilterString);
    }
}
