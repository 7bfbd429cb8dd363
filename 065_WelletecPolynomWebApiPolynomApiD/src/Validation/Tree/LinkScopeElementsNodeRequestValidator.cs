/*
 * Rejects a LinkScopeElementsNodeRequest unless it names at least one scope, has a positive
 * ObjectId and has a TypeId that is a defined enum member.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    public class LinkScopeElementsNodeRequestValidator : AbstractValidator<LinkScopeElementsNodeRequest>
    {
        public LinkScopeElementsNodeRequestValidator()
        {
            RuleFor(x => x.Scopes).NotEmpty();
            // NotEmpty rejects zero and GreaterThan(0) adds negatives, so -3 fails only the second
            // check.
            RuleFor(x => x.ObjectId).NotEmpty().GreaterThan(0);
            RuleFor(x => x.TypeId).NotNull().IsInEnum();
        }
    }
}
