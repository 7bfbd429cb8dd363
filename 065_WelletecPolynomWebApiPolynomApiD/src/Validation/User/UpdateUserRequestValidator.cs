/*
 * Validates a user update: the Identifier is checked first, with cascade stopping at the first
 * failing rule, and the profile fields after it are declared without checks.
 */
using Welletec.Polynom.Web.Api.Data.Requests.User;

using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.User;

public class UpdateUserRequestValidator : AbstractValidator<UpdateUserRequest>
{
    public UpdateUserRequestValidator()
    {
        // A missing identifier stops the checks before its members are read.
        ClassLevelCascadeMode = CascadeMode.Stop;
        RuleFor(x => x.Identifier).NotEmpty();
        RuleFor(x => x.Identifier.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.Identifier.TypeId).NotEmpty().NotNull().IsInEnum();

        // These rules add no checks, so any email, phone or name value passes, including empty
        // ones.
        RuleFor(x => x.AdditionalInfo);
        RuleFor(x => x.Email);
        RuleFor(x => x.FirstName);
        RuleFor(x => x.Im);
        RuleFor(x => x.IsAdministrator);
        RuleFor(x => x.LastName);
        RuleFor(x => x.Patronymic);
        RuleFor(x => x.Phone);
        RuleFor(x => x.Web);
    }
}
