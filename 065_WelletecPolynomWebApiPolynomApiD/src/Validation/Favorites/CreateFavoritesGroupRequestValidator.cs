using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Favorites;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Favorites;

public class CreateFavoritesGroupRequestValidator : AbstractValidator<CreateFavoritesGroupRequest>
{
    public CreateFavoritesGroupRequestValidator()
    {
        RuleFor(x => x.ParentObject).NotEmpty();
        // Evaluated only when ParentObject is present, so a missing parent object is reported
        // by NotEmpty alone.
        RuleFor(x => x.ParentObject.ObjectId).NotEmpty().GreaterThan(default(int)).When(x => x.ParentObject != null);
        RuleFor(x => x.ParentObject.TypeId).NotNull().IsInEnum().When(x => x.ParentObject != null);
        // The group name has no constraint, so null or empty names pass.
        RuleFor(x => x.GroupName);
    }
}
