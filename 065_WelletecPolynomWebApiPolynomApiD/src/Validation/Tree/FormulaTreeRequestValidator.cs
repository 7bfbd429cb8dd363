/*
 * Validates a request for a composite value tree; only Options and FilterOptions are checked, each
 * required to be a defined enum value.
 */
using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;


namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    /// <summary>
    /// Валидатор запроса получения дерева сложной величины
    /// </summary>
    public class FormulaTreeRequestValidator : AbstractValidator<FormulaTreeRequest>
    {
        /// <summary>
        /// Конструктор валидатора
        /// </summary>
        public FormulaTreeRequestValidator()
        {
            RuleFor(x => x.Options).NotNull().IsInEnum();
			// FilterString and the paging fields below have no validators, so they never cause a
			// validation failure.
			RuleFor(x => x.FilterString);
			RuleFor(x => x.FilterOptions).NotNull().IsInEnum();
			RuleFor(x => x.PageNumber);
			RuleFor(x => x.PageSize);
        }
    }
}
