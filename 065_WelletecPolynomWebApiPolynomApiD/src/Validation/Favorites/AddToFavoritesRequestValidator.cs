using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Favorites;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Favorites;

public class AddToFavoritesRequestValidator : AbstractValidator<AddToFavoritesRequest>
{
    public AddToFavoritesRequestValidator()
    {
        RuleFor(x => x.Identifier).NotEmpty();
        // Nested rules on Identifier are evaluated even if it is null, because no rule here stops
        // evaluation when NotEmpty fails.
        RuleFor(x => x.Identifier.ObjectId).NotEmpty().GreaterThan(default(int));
        RuleFor(x => x.Identifier.TypeId).NotNull().IsInEnum();
        RuleFor(x => x.ParentObject).NotEmpty();
        // The parent id must be strictly positive, just as the identifier's id must be.
        RuleFor(x => x.ParentObject.ObjectId).NotEmpty().GreaterThan(default(int));
        RuleFor(x => x.ParentObject.TypeId).NotNull().IsInEnum();
    }
}
