using Welletec.Polynom.Web.Api.Models.RestrictedLists;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.RestrictedLists;

public class RestrictedListOwnerSwitchItemRequestValidator : AbstractValidator<RestrictedListOwnerSwitchItemRequest>
{
    public RestrictedListOwnerSwitchItemRequestValidator()
    {
        RuleFor(x => x.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.Owner).NotNull();
        RuleFor(x => x.Owner.ObjectId).NotEmpty().GreaterThan(0).When(x => x.Owner != null);
        RuleFor(x => x.Owner.TypeId).NotNull().IsInEnum().When(x => x.Owner != null);
        // Value has no validators, so any value is accepted.
        RuleFor(x => x.Value);
    }
}
