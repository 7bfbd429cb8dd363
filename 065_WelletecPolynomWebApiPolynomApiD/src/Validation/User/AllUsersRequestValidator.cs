/*
 * Validates a request listing all users; each rule names a property but adds no check, so any
 * filter string, page number and page size passes.
 */
using Welletec.Polynom.Web.Api.Data.Requests.User;

using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.User;

public class AllUsersRequestValidator : AbstractValidator<AllUsersRequest>
{
    public AllUsersRequestValidator()
    {
        RuleFor(x => x.FilterString);
        RuleFor(x => x.PageNumber);
        RuleFor(x => x.PageSize);
    }
}
