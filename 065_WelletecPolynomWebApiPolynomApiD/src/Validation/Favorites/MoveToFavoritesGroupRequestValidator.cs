/*
 * Validates a MoveToFavoritesGroupRequest by applying the same checks to two identifiers, the
 * object being moved and its target parent: each must be present, with a positive ObjectId and a
 * defined TypeId.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Favorites;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Favorites;

public class MoveToFavoritesGroupRequestValidator : AbstractValidator<MoveToFavoritesGroupRequest>
{
    public MoveToFavoritesGroupRequestValidator()
    {
        RuleFor(x => x.ObjectIdentifier).NotEmpty();
        // The When guards skip a null identifier, which the NotEmpty rule above already reports.
        RuleFor(x => x.ObjectIdentifier.ObjectId).NotEmpty().GreaterThan(0).When(x => x.ObjectIdentifier != null);
        RuleFor(x => x.ObjectIdentifier.TypeId).NotNull().IsInEnum().When(x => x.ObjectIdentifier != null);

        RuleFor(x => x.ParentIdentifier).NotEmpty();
        RuleFor(x => x.ParentIdentifier.ObjectId).NotEmpty().GreaterThan(0).When(x => x.ParentIdentifier != null);
        RuleFor(x => x.ParentIdentifier.TypeId).NotNull().IsInEnum().When(x => x.ParentIdentifier != null);
    }
}
