using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    /// <summary>
    /// Валидатор, используемый при получении дерева безопасности
    /// </summary>
    public class SecurityTreeRequestValidator : AbstractValidator<SecurityTreeRequest>
    {
        /// <summary>
        /// Создает экземпляр <see cref="SecurityTreeRequestValidator"/>
        /// </summary>
        public SecurityTreeRequestValidator()
        {
            // This request has no node object to check. Only the filter options are constrained,
            // in the same way as the child-node request.
            RuleFor(x => x.FilterString);

            RuleFor(x => x.FilterOptions)
                .NotNull()
                .IsInEnum();

            RuleFor(x => x.PageNumber);

            RuleFor(x => x.PageSize);
        }
    }
}
