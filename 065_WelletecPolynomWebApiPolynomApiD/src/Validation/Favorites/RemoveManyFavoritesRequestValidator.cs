/*
 * Requires a RemoveManyFavoritesRequest to carry a non-null, non-empty Identifiers collection. The
 * identifiers themselves are not inspected.
 */
using Welletec.Polynom.Web.Api.Models.Favorites;
using FluentValidation;
using IdentifiableObject = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObject;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Favorites;

public class RemoveManyFavoritesRequestValidator : AbstractValidator<RemoveManyFavoritesRequest>
{
    public RemoveManyFavoritesRequestValidator()
    {
        RuleFor(x => x.Identifiers).NotEmpty();
    }
}
