/*
 * Checks a request for the children of a concept property source node: the node object must exist
 * with a positive id and a defined type, and both option enums must hold defined values.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    public class ConceptPropertySourceTreeNodeChildrenRequestValidator : AbstractValidator<Welletec.Polynom.Web.Api.Models.Tree.ConceptPropertySourceTreeNodeChildrenRequest>
    {
        public ConceptPropertySourceTreeNodeChildrenRequestValidator()
        {
            RuleFor(x => x.NodeObject).NotEmpty();
            // When skips both id checks if NodeObject is null, leaving that case to the NotEmpty
            // rule; an id of 0 fails NotEmpty and GreaterThan, while -3 fails only GreaterThan.
            RuleFor(x => x.NodeObject.ObjectId).NotEmpty().GreaterThan(0).When(x => x.NodeObject != null);
            RuleFor(x => x.NodeObject.TypeId).NotNull().IsInEnum().When(x => x.NodeObject != null);

            RuleFor(x => x.Options).NotNull().IsInEnum();
            RuleFor(x => x.FilterString);
            RuleFor(x => x.FilterOptions).NotNull().IsInEnum();

            RuleFor(x => x.PageNumber);
            RuleFor(x => x.PageSize);
        }
    }
}
