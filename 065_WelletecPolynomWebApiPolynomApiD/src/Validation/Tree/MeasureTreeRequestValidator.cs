using FluentValidation;
using Welletec.Polynom.Web.Api.Models.Tree;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    /// <summary>
    /// Validation rules for check MeasureTreeRequest request
    /// </summary>
    public class MeasureTreeRequestValidator : AbstractValidator<MeasureTreeRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MeasureTreeRequestValidator"/> class
        /// </summary>
        public MeasureTreeRequestValidator()
        {
            // Filter text and paging have no validators attached; only FilterOptions is
            // constrained in this request.
            RuleFor(x => x.FilterString);
            // NotNull only matters if the property type is nullable; IsInEnum still rejects
            // undefined numeric values.
            RuleFor(x => x.FilterOptions).NotNull().IsInEnum();
            RuleFor(x => x.PageNumber);
            RuleFor(x => x.PageSize);
        }
    }
}
