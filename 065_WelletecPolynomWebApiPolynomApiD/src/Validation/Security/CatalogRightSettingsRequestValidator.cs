/*
 * Requires a catalog identifier with a positive ObjectId and a TypeId that is a defined enum
 * member, plus a non-null Right.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Security;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Security;

public class CatalogRightSettingsRequestValidator :
    AbstractValidator<CatalogRightSettingsRequest>
{
    public CatalogRightSettingsRequestValidator()
    {
        // A missing identifier stops the checks before its members are read.
        ClassLevelCascadeMode = CascadeMode.Stop;
        RuleFor(x => x.CatalogIdentifier).NotEmpty();
        // NotEmpty rejects 0 and GreaterThan rejects negatives, so -5 fails only the second check.
        RuleFor(x => x.CatalogIdentifier.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.CatalogIdentifier.TypeId).NotNull().IsInEnum();
        RuleFor(x => x.Right).NotNull();
    }
}
