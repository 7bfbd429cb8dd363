using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Favorites;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Favorites;

public class CreateFavoritesGroupRequestValidator : AbstractValidator<CreateFavoritesGroupRequest>
{
    public CreateFavoritesGroupRequestValidator()
    {
        RuleFor(x => x.ParentObject).NotEmpty();
        // Evaluated even after ParentObject fails NotEmpty, since no rule stops evaluation on
        // failure.
        RuleFor(x => x.ParentObject.ObjectId).NotEmpty().GreaterThan(default(int));
        RuleFor(x => x.ParentObject.TypeId).NotNull().IsInEnum();
        // The group name has no constraint, so null or empty names pass.
        RuleFor(x => x.GroupName);
    }
}
