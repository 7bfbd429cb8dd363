using Welletec.Polynom.Web.Api.Models.Tickets;

using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tickets
{
    /// <summary>
    /// Валидатор поискового запроса.
    /// </summary>
    public class SearchRequestValidator : AbstractValidator<SearchRequest>
    {
        /// <summary>
        /// Создаёт валидатор поискового запроса
        /// </summary>
        public SearchRequestValidator()
        {
            // A null query fails, but an empty string still passes because only NotNull is
            // applied.
            RuleFor(x => x.Query).NotNull();
            RuleFor(x => x.PageNumber);
            RuleFor(x => x.PageSize);
        }
    }
}
