/*
 * Requires a positive ElementId, a positive ObjectId and a defined TypeId enum value before a
 * scope-linking node request proceeds.
 */
using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    public class LinkScopesNodeRequestValidator : AbstractValidator<LinkScopesNodeRequest>
    {
        public LinkScopesNodeRequestValidator()
        {
            // Zero fails NotEmpty and negatives fail GreaterThan(0), so only values of 1 or more
            // pass.
            RuleFor(x => x.ElementId).NotEmpty().GreaterThan(0);
            RuleFor(x => x.ObjectId).NotEmpty().GreaterThan(0);
            RuleFor(x => x.TypeId).NotNull().IsInEnum();
        }
    }
}
