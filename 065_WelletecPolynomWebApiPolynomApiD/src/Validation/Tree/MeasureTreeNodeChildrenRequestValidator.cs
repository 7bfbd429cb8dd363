using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    /// <summary>
    /// Validation rules for check MeasureTreeNodeChildrenRequest request
    /// </summary>
	public class MeasureTreeNodeChildrenRequestValidator : AbstractValidator<MeasureTreeNodeChildrenRequest>
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="MeasureTreeNodeChildrenRequestValidator"/> class
        /// </summary>
        public MeasureTreeNodeChildrenRequestValidator()
		{
			// Failing on a missing NodeObject produces a readable error for the node itself,
			// separate from the errors raised by its fields.
			RuleFor(x => x.NodeObject).NotEmpty();
            RuleFor(x => x.NodeObject.ObjectId).NotEmpty().GreaterThan(0).When(x => x.NodeObject != null);
            RuleFor(x => x.NodeObject.TypeId).NotNull().IsInEnum().When(x => x.NodeObject != null);
            // A rule without validators records the property but constrains nothing, so any filter
            // text, including null, passes.
            RuleFor(x => x.FilterString);
            RuleFor(x => x.FilterOptions).NotNull().IsInEnum();
			// Page number and size carry no checks, so zero or negative paging values reach the
			// caller unchanged.
			RuleFor(x => x.PageNumber);
			RuleFor(x => x.PageSize);
		}
	}
}
