/*
 * Validates an element links node-children request: the node object must exist with a positive id
 * and a defined type, LinkDefinitionEndId must be positive, and both option enums must hold
 * defined values.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    public class ElementLinksNodeChildrenRequestValidator : AbstractValidator<Welletec.Polynom.Web.Api.Models.Tree.ElementLinksNodeChildrenRequest>
    {
        public ElementLinksNodeChildrenRequestValidator()
        {
            RuleFor(x => x.NodeObject).NotEmpty();
            RuleFor(x => x.NodeObject.ObjectId).NotEmpty().GreaterThan(0).When(x => x.NodeObject != null);
            RuleFor(x => x.NodeObject.TypeId).NotNull().IsInEnum().When(x => x.NodeObject != null);

            // This rule has no When guard, so it runs on every request; an id of 0 fails both
            // NotEmpty and GreaterThan.
            RuleFor(x => x.LinkDefinitionEndId).NotEmpty().GreaterThan(0);

            RuleFor(x => x.Options).NotNull().IsInEnum();
            RuleFor(x => x.FilterString);
            RuleFor(x => x.FilterOptions).NotNull().IsInEnum();

            RuleFor(x => x.PageNumber);
            RuleFor(x => x.PageSize);
        }
    }
}
