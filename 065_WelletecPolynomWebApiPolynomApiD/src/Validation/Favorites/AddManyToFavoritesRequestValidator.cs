using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Favorites;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Favorites;

public class AddManyToFavoritesRequestValidator : AbstractValidator<AddManyToFavoritesRequest>
{
    public AddManyToFavoritesRequestValidator()
    {
        // An empty identifier list is rejected, as is null.
        RuleFor(x => x.Identifiers).NotEmpty();
        RuleFor(x => x.ParentObject).NotEmpty();
        // These rules are skipped when ParentObject is null, since NotEmpty failing does not stop
        // evaluation of nested members.
        RuleFor(x => x.ParentObject.ObjectId).NotEmpty().GreaterThan(default(int)).When(x => x.ParentObject != null);
        RuleFor(x => x.ParentObject.TypeId).NotNull().IsInEnum().When(x => x.ParentObject != null);
    }
}
