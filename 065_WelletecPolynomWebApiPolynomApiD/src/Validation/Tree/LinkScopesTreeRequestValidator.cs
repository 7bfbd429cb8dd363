/*
 * Validates the root scopes-tree request: ElementId must be positive and both option enums must be
 * defined. FilterString has a rule with no validators, so every value passes, including null.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    public class LinkScopesTreeRequestValidator : AbstractValidator<LinkScopesTreeRequest>
    {
        public LinkScopesTreeRequestValidator()
        {
            RuleFor(x => x.ElementId).NotEmpty().GreaterThan(0);
            RuleFor(x => x.Options).NotNull().IsInEnum();
            RuleFor(x => x.FilterString);
            RuleFor(x => x.FilterOptions).NotNull().IsInEnum();
        }
    }
}
