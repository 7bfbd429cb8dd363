/*
 * Validates a request for the children of one node in the scopes tree, which takes a target
 * ElementId instead of a Scopes collection. The node, element and enum checks match those of the
 * scope-elements node validator, while paging and filter text get no conditions.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    public class LinkScopesTreeNodeChildrenRequestValidator : AbstractValidator<LinkScopesTreeNodeChildrenRequest>
    {
        public LinkScopesTreeNodeChildrenRequestValidator()
        {
            RuleFor(x => x.NodeObject).NotEmpty();
            // The When guard means a missing NodeObject yields only the NotEmpty error from the
            // previous rule.
            RuleFor(x => x.NodeObject.ObjectId).NotEmpty().GreaterThan(0).When(x => x.NodeObject != null);
            RuleFor(x => x.NodeObject.TypeId).NotNull().IsInEnum().When(x => x.NodeObject != null);
            RuleFor(x => x.ElementId).NotEmpty().GreaterThan(0);
            RuleFor(x => x.Options).NotNull().IsInEnum();
            RuleFor(x => x.FilterString);
            RuleFor(x => x.FilterOptions).NotNull().IsInEnum();
            RuleFor(x => x.PageNumber);
            RuleFor(x => x.PageSize);
        }
    }
}
