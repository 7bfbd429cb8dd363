/*
 * Validates removing a role from a user: RoleId and UserId must each be positive, so 0 or -5
 * fails.
 */
using Welletec.Polynom.Web.Api.Data.Requests.User;

using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.User;

public class RemoveRoleRequestValidator : AbstractValidator<RemoveRoleRequest>
{
    public RemoveRoleRequestValidator()
    {
        RuleFor(x => x.RoleId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.UserId).NotEmpty().GreaterThan(0);
    }
}
