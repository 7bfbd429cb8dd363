using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;


namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    /// <summary>
    /// Валидатор запроса получения дерева папки избранного
    /// </summary>
    public class FavoritesTreeRequestValidator : AbstractValidator<FavoritesTreeRequest>
    {
        /// <summary>
        /// Конструктор валидатора
        /// </summary>
        public FavoritesTreeRequestValidator()
        {
            // Both option flags must be defined enum values; the filter string may be anything,
            // including null or empty.
            RuleFor(x => x.Options).NotNull().IsInEnum();
			RuleFor(x => x.FilterString);
			// A cast number outside the enum, such as 999, fails here.
			RuleFor(x => x.FilterOptions).NotNull().IsInEnum();
        }
    }
}
