/*
 * Validates a request to delete several favorites groups: the id list must be non-null and hold at
 * least one entry, and each entry must be positive.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Favorites;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Favorites;

public class DeleteManyFavoritesGroupsRequestValidator : AbstractValidator<DeleteManyFavoritesGroupsRequest>
{
    public DeleteManyFavoritesGroupsRequestValidator()
    {
        RuleFor(x => x.GroupIds).NotEmpty();
        // Per element, NotEmpty rejects 0 and GreaterThan rejects negatives, so a list of 4 and -1
        // fails on the second id only.
        RuleForEach(x => x.GroupIds).NotEmpty().GreaterThan(default(int));
    }
}
