using Welletec.Polynom.Web.Api.Models.RestrictedLists;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.RestrictedLists;

/// <summary>
/// Applies the same checks as adding an owner: positive ids and a defined owner type.
/// </summary>
public class RestrictedListRemoveOwnerRequestValidator : AbstractValidator<RestrictedListRemoveOwnerRequest>
{
    public RestrictedListRemoveOwnerRequestValidator()
    {
        RuleFor(x => x.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.Owner).NotNull();
        RuleFor(x => x.Owner.ObjectId).NotEmpty().GreaterThan(0).When(x => x.Owner != null);
        RuleFor(x => x.Owner.TypeId).NotNull().IsInEnum().When(x => x.Owner != null);
    }
}
