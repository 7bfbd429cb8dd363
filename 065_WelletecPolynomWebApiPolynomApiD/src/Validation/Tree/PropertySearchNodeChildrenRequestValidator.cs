/*
 * Checks a recursive property search request, which needs two objects, NodeObject and OwnerScope.
 * Each must be present and have a positive ObjectId and a defined TypeId. Values and Condition
 * must not be null, and paging is left unchecked.
 */
using Welletec.Polynom.Web.Api.Data.ValueData;
using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    /// <summary>
    /// Валидатор, используемый при рекурсивном поиске свойств
    /// </summary>
    public class PropertySearchNodeChildrenRequestValidator : AbstractValidator<PropertySearchNodeChildrenRequest>
    {
        /// <summary>
        /// Создает экземпляр <see cref="PropertySearchNodeChildrenRequestValidator"/>
        /// </summary>
        public PropertySearchNodeChildrenRequestValidator()
        {
            RuleFor(x => x.NodeObject)
                .NotEmpty();

            // When skips these rules if NodeObject is null. An ObjectId of 0 fails both NotEmpty
            // and GreaterThan, while -3 passes NotEmpty and fails only GreaterThan(0).
            RuleFor(x => x.NodeObject.ObjectId)
                .NotEmpty()
                .GreaterThan(0)
                .When(x => x.NodeObject != null);

            RuleFor(x => x.NodeObject.TypeId)
                .NotNull()
                .IsInEnum()
                .When(x => x.NodeObject != null);

            // The same pattern as for NodeObject: presence first, then nested checks guarded by a
            // null test.
            RuleFor(x => x.OwnerScope)
                .NotEmpty();

            RuleFor(x => x.OwnerScope.ObjectId)
                .NotEmpty()
                .GreaterThan(0)
                .When(x => x.OwnerScope != null);

            RuleFor(x => x.OwnerScope.TypeId)
                .NotNull()
                .IsInEnum()
                .When(x => x.OwnerScope != null);

            // Values and Condition are only checked for null, so an empty collection or a default
            // condition still passes.
            RuleFor(x => x.Values)
                .NotNull();

            RuleFor(x => x.Condition)
                .NotNull();

            // PageNumber and PageSize carry no validators, so zero and negative values are not
            // rejected here.
            RuleFor(x => x.PageNumber);

            RuleFor(x => x.PageSize);
        }
    }
}
