/*
 * Validates a request for the child nodes of a favorites folder: NodeObject must be supplied with
 * a positive ObjectId and a defined TypeId enum value, and Options and FilterOptions must be
 * defined enum values.
 */
using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;


namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    /// <summary>
    /// Валидатор запроса получения дочерних элементов дерева папки избранного
    /// </summary>
    public class FavoritesTreeNodeChildrenRequestValidator : AbstractValidator<FavoritesTreeNodeChildrenRequest>
    {
        /// <summary>
        /// Конструктор валидатора
        /// </summary>
        public FavoritesTreeNodeChildrenRequestValidator()
		{
			RuleFor(x => x.NodeObject).NotEmpty();
			// The When guard skips this rule for a null NodeObject, so only the NodeObject rule
			// above reports it and ObjectId is never read from null.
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
