/*
 * Requires a positive ObjectId on a permission update; the other fields are named with no
 * validators.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Security;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Security;

public class PermissionUpdateRequestValidator : AbstractValidator<UpdatePermissionRequest>
{
    public PermissionUpdateRequestValidator()
    {
        RuleFor(x => x.ObjectId).NotEmpty().GreaterThan(0);
        // These rules attach no checks, so any Name, Description, Code or PermissionItems value
        // passes.
        RuleFor(x => x.Name);
        RuleFor(x => x.Description);
        RuleFor(x => x.Code);
        RuleFor(x => x.PermissionItems);
    }
}
