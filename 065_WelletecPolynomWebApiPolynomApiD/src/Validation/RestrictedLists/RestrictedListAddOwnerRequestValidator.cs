using Welletec.Polynom.Web.Api.Models.RestrictedLists;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.RestrictedLists;

/// <summary>
/// Rejects an add-owner request unless the list id and owner id are positive and the owner type is
/// a defined enum value.
/// </summary>
public class RestrictedListAddOwnerRequestValidator : AbstractValidator<RestrictedListAddOwnerRequest>
{
    public RestrictedListAddOwnerRequestValidator()
    {
        RuleFor(x => x.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.Owner).NotNull();
        RuleFor(x => x.Owner.ObjectId).NotEmpty().GreaterThan(0).When(x => x.Owner != null);
        RuleFor(x => x.Owner.TypeId).NotNull().IsInEnum().When(x => x.Owner != null);
    }
}
