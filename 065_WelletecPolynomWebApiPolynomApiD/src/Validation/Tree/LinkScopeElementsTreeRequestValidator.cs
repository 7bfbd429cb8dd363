/*
 * Validates the top-level scope-elements tree request: Scopes must hold at least one entry and
 * both option enums must be defined values, while FilterString is accepted as given.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    public class LinkScopeElementsTreeRequestValidator : AbstractValidator<LinkScopeElementsTreeRequest>
    {
        public LinkScopeElementsTreeRequestValidator()
        {
            RuleFor(x => x.Scopes).NotEmpty();
            RuleFor(x => x.Options).NotNull().IsInEnum();
            RuleFor(x => x.FilterString);
            RuleFor(x => x.FilterOptions).NotNull().IsInEnum();
        }
    }
}
