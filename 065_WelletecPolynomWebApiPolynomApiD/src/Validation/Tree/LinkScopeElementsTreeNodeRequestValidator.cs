/*
 * Validates a request for a page of one tree node's scope-linked elements by checking the node
 * object, the scopes and the two option enums. FilterString, PageNumber and PageSize get rules
 * with no validators, so any value passes.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    public class LinkScopeElementsTreeNodeRequestValidator : AbstractValidator<LinkScopeElementsTreeNodeRequest>
    {
        public LinkScopeElementsTreeNodeRequestValidator()
        {
            RuleFor(x => x.NodeObject).NotEmpty();
            // The When guard skips the nested ObjectId and TypeId checks when NodeObject is null,
            // so that case is reported only by the NotEmpty rule above.
            RuleFor(x => x.NodeObject.ObjectId).NotEmpty().GreaterThan(0).When(x => x.NodeObject != null);
            RuleFor(x => x.NodeObject.TypeId).NotNull().IsInEnum().When(x => x.NodeObject != null);
            RuleFor(x => x.Scopes).NotEmpty();
            RuleFor(x => x.Options).NotNull().IsInEnum();
            RuleFor(x => x.FilterString);
            RuleFor(x => x.FilterOptions).NotNull().IsInEnum();
            RuleFor(x => x.PageNumber);
            RuleFor(x => x.PageSize);
        }
    }
}
