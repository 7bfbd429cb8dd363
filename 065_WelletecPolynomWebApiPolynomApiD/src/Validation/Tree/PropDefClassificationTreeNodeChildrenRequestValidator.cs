/*
 * Rejects a request for a node's children unless it names a node with a positive object id and a
 * defined type, and both option fields hold defined enum values.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    /// <summary>
    /// Validation rules for check PropDefClassificationTreeNodeChildrenRequest request
    /// </summary>
    public class PropDefClassificationTreeNodeChildrenRequestValidator : AbstractValidator<PropDefClassificationTreeNodeChildrenRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropDefClassificationTreeNodeChildrenRequestValidator"/> class
        /// </summary>
        public PropDefClassificationTreeNodeChildrenRequestValidator()
        {
            RuleFor(x => x.NodeObject).NotEmpty();
            // The When guard skips these checks when NodeObject is null, so the nested property is
            // never read and the null case is reported only by the rule above.
            RuleFor(x => x.NodeObject.ObjectId).NotEmpty().GreaterThan(0).When(x => x.NodeObject != null);
            RuleFor(x => x.NodeObject.TypeId).NotNull().IsInEnum().When(x => x.NodeObject != null);
            RuleFor(x => x.Options).NotNull().IsInEnum();
            // Rules with no validator attached, like this one and the paging rules, never fail.
            RuleFor(x => x.FilterString);
            RuleFor(x => x.FilterOptions).NotNull().IsInEnum();
            RuleFor(x => x.PageNumber);
            RuleFor(x => x.PageSize);
        }
    }
}
