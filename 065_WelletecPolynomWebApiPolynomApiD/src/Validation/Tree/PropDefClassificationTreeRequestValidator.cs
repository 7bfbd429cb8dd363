using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    /// <summary>
    /// Validation rules for check PropDefClassificationTreeRequest request
    /// </summary>
	public class PropDefClassificationTreeRequestValidator : AbstractValidator<PropDefClassificationTreeRequest>
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="PropDefClassificationTreeRequestValidator"/> class
        /// </summary>
        public PropDefClassificationTreeRequestValidator()
		{
            // This root-level request has no node identifier; only the two enum settings are
            // constrained.
            RuleFor(x => x.Options).NotNull().IsInEnum();
            // Filter text and page values accept anything, including null text and zero or
            // negative paging.
            RuleFor(x => x.FilterString);
            RuleFor(x => x.FilterOptions).NotNull().IsInEnum();
            RuleFor(x => x.PageNumber);
			RuleFor(x => x.PageSize);
		}
	}
}
