/*
 * Validates a request for the child objects of a composite value node, with the same checks as the
 * favorites-folder children request: a present node object with positive ObjectId and defined
 * TypeId, plus defined Options and FilterOptions.
 */
using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;


namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    /// <summary>
    /// Валидатор запроса получения дочерних объектов сложной величины
    /// </summary>
    public class FormulaTreeNodeChildrenRequestValidator : AbstractValidator<FormulaTreeNodeChildrenRequest>
    {
        /// <summary>
        /// Конструктор валидатора
        /// </summary>
        public FormulaTreeNodeChildrenRequestValidator()
		{
			RuleFor(x => x.NodeObject).NotEmpty();
			// An ObjectId of 0 fails both NotEmpty and GreaterThan(0), while a negative one such
			// as -5 passes NotEmpty and fails only GreaterThan(0).
			RuleFor(x => x.NodeObject.ObjectId).NotEmpty().GreaterThan(0).When(x => x.NodeObject != null);
			RuleFor(x => x.NodeObject.TypeId).NotNull().IsInEnum().When(x => x.NodeObject != null);
			RuleFor(x => x.Options).NotNull().IsInEnum();
			RuleFor(x => x.FilterString);
			RuleFor(x => x.FilterOptions).NotNull().IsInEnum();
			// PageNumber and PageSize have no validators attached, so any value, including zero or
			// negative, passes.
			RuleFor(x => x.PageNumber);
			RuleFor(x => x.PageSize);
        }
    }
}
