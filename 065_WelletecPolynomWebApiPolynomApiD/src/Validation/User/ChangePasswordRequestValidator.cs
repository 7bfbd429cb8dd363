/*
 * Validates a password change: the target user's Identifier must be present with a positive
 * ObjectId and a defined, non-default TypeId.
 */
using Welletec.Polynom.Web.Api.Data.Requests.User;

using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.User;

public class ChangePasswordRequestValidator : AbstractValidator<ChangePasswordRequest>
{
    public ChangePasswordRequestValidator()
    {
        // A missing identifier stops the checks before its members are read.
        ClassLevelCascadeMode = CascadeMode.Stop;
        RuleFor(x => x.Identifier).NotEmpty();
        RuleFor(x => x.Identifier.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.Identifier.TypeId).NotEmpty().NotNull().IsInEnum();

        // Password has no check attached, so an empty password passes.
        RuleFor(x => x.Password);
    }
}
