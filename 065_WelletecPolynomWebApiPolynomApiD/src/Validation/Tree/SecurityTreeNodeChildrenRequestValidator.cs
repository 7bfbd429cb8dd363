/*
 * Checks a request for child nodes of the security tree. The parent node must be present, with a
 * positive ObjectId and a defined TypeId, and FilterOptions must be a defined enum value.
 */
using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    /// <summary>
    /// Валидатор, используемый при получении дочерних узлов дерева безопасности
    /// </summary>
    public class SecurityTreeNodeChildrenRequestValidator : AbstractValidator<SecurityTreeNodeChildrenRequest>
    {
        /// <summary>
        /// Создает экземпляр <see cref="SecurityTreeNodeChildrenRequestValidator"/>
        /// </summary>
        public SecurityTreeNodeChildrenRequestValidator()
        {
            RuleFor(x => x.ParentNodeObject)
                .NotEmpty();

            // This rule is guarded by When, so it is not evaluated at all when ParentNodeObject is
            // null. That case is left to the presence rule above.
            RuleFor(x => x.ParentNodeObject.ObjectId)
                .NotEmpty()
                .GreaterThan(0)
                .When(x => x.ParentNodeObject != null);

            RuleFor(x => x.ParentNodeObject.TypeId)
                .NotNull()
                .IsInEnum()
                .When(x => x.ParentNodeObject != null);

            RuleFor(x => x.FilterString);

            // IsInEnum rejects any numeric value that is not a declared member, for example a
            // value cast from an int outside the enum.
            RuleFor(x => x.FilterOptions)
                .NotNull()
                .IsInEnum();

            // PageNumber, PageSize and FilterString have no validators and accept any value.
            RuleFor(x => x.PageNumber);

            RuleFor(x => x.PageSize);
        }
    }
}
