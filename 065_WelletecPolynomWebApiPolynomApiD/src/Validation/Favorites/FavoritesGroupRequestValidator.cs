/*
 * Validates a favorites group request; only GroupId is checked, and FilterString and FoldersOnly
 * are accepted as sent.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Favorites;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Favorites;

public class FavoritesGroupRequestValidator : AbstractValidator<FavoritesGroupRequest>
{
    public FavoritesGroupRequestValidator()
    {
        // NotEmpty rejects 0 and GreaterThan rejects negatives, so -3 passes the first check but
        // fails the second.
        RuleFor(x => x.GroupId).NotEmpty().GreaterThan(default(int));
        RuleFor(x => x.FilterString);
        RuleFor(x => x.FoldersOnly);
    }
}
