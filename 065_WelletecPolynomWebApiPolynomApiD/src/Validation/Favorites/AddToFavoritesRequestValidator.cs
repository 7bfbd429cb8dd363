using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Favorites;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Favorites;

public class AddToFavoritesRequestValidator : AbstractValidator<AddToFavoritesRequest>
{
    public AddToFavoritesRequestValidator()
    {
        RuleFor(x => x.Identifier).NotEmpty();
        // Nested rules on Identifier are evaluated only when it is not null, so a missing
        // identifier is reported by NotEmpty alone.
        RuleFor(x => x.Identifier.ObjectId).NotEmpty().GreaterThan(default(int)).When(x => x.Identifier != null);
        RuleFor(x => x.Identifier.TypeId).NotNull().IsInEnum().When(x => x.Identifier != null);
        RuleFor(x => x.ParentObject).NotEmpty();
        // The parent id must be strictly positive, just as the identifier's id must be.
        RuleFor(x => x.ParentObject.ObjectId).NotEmpty().GreaterThan(default(int)).When(x => x.ParentObject != null);
        RuleFor(x => x.ParentObject.TypeId).NotNull().IsInEnum().When(x => x.ParentObject != null);
    }
}
