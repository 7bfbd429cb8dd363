using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;


namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    /// <summary>
    /// Валидатор запроса получения списка объектов по ссылке на них
    /// </summary>
    public class LinkedElementsByLinkRequestValidator : AbstractValidator<LinkedElementsByLinkRequest>
    {
        /// <summary>
        /// Конструктор валидатора
        /// </summary>
        public LinkedElementsByLinkRequestValidator()
        {
            // Only the link identifier is checked, and it must be 1 or more.
            RuleFor(x => x.LinkId).NotEmpty().GreaterThan(0);
			// The filter and paging values have no rules, so null, empty or negative values reach
			// the handler unchanged.
			RuleFor(x => x.FilterString);
			RuleFor(x => x.PageNumber);
			RuleFor(x => x.PageSize);
        }
    }
}
