using Welletec.Polynom.Web.Api.Models.RestrictedLists;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.RestrictedLists;

public class RestrictedListUpdateRoleRequestValidator : AbstractValidator<RestrictedListUpdateRoleRequest>
{
    public RestrictedListUpdateRoleRequestValidator()
    {
        RuleFor(x => x.ListId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.RoleId).NotEmpty().GreaterThan(0);
        // Value has no checks and accepts any value.
        RuleFor(x => x.Value);
    }
}
