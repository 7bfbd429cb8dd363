/*
 * Validates a request to find a child node under a parent: both OriginalObject and ParentObject
 * must be supplied, each with a positive ObjectId and a TypeId that is a defined enum value.
 */
using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;


namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    /// <summary>
    /// Валидатор запроса на поиск дочернего узла по родительскому объекту
    /// </summary>
    public class FindChildNodeRequestValidator : AbstractValidator<FindChildNodeRequest>
    {
        /// <summary>
        /// Конструктор валидатора
        /// </summary>
        public FindChildNodeRequestValidator()
		{
			RuleFor(x => x.OriginalObject).NotEmpty();
			// Runs only for a non-null OriginalObject, so a missing object yields the single error
			// above rather than a null dereference.
			RuleFor(x => x.OriginalObject.ObjectId).NotEmpty().GreaterThan(0).When(x => x.OriginalObject != null);
			RuleFor(x => x.OriginalObject.TypeId).NotNull().IsInEnum().When(x => x.OriginalObject != null);	
			RuleFor(x => x.ParentObject).NotEmpty();
			// The same guarded ObjectId and TypeId pair is applied to ParentObject.
			RuleFor(x => x.ParentObject.ObjectId).NotEmpty().GreaterThan(0).When(x => x.ParentObject != null);
			RuleFor(x => x.ParentObject.TypeId).NotNull().IsInEnum().When(x => x.ParentObject != null);
		}
    }
}
