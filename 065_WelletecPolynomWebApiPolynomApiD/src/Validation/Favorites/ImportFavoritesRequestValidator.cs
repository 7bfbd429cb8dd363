/*
 * Validates a favorites import request by requiring XmlBase64 to be present; an empty string still
 * passes NotNull.
 */
using Welletec.Polynom.Web.Api.Models.Favorites;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Favorites;

public class ImportFavoritesRequestValidator : AbstractValidator<ImportFavoritesRequest>
{
    public ImportFavoritesRequestValidator()
    {
        RuleFor(x => x.XmlBase64).NotNull();
    }
}
