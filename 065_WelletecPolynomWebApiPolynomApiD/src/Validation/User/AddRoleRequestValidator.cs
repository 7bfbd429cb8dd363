/*
 * Validates a request to add a role: both the user Identifier and the RoleIdentifier must be
 * present with a positive ObjectId and a defined, non-default TypeId.
 */
using Welletec.Polynom.Web.Api.Data.Requests.User;

using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.User;

public class AddRoleRequestValidator : AbstractValidator<AddRoleRequest>
{
    public AddRoleRequestValidator()
    {
        // A missing identifier stops the checks before its members are read.
        ClassLevelCascadeMode = CascadeMode.Stop;
        RuleFor(x => x.Identifier).NotEmpty();
        RuleFor(x => x.Identifier.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.Identifier.TypeId).NotEmpty().NotNull().IsInEnum();

        // Because cascade stops at the first failing rule, a bad user identifier hides any
        // RoleIdentifier errors from the same call.
        RuleFor(x => x.RoleIdentifier).NotEmpty();
        RuleFor(x => x.RoleIdentifier.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.RoleIdentifier.TypeId).NotEmpty().NotNull().IsInEnum();
    }
}
