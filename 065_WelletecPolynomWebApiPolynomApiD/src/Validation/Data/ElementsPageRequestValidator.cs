using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Data
{
    /// <summary>
    ///     Валидатор модели запроса на получение страницы объектов
    /// </summary>
    public class ElementsPageRequestValidator : AbstractValidator<ElementsPageRequest>
    {
        /// <summary>
        ///     Конструктор валидатора модели запроса на получение страницы объектов
        /// </summary>
        public ElementsPageRequestValidator()
        {
            // The group identifier must be positive. Zero fails NotEmpty and negatives fail
            // GreaterThan.
            RuleFor(x => x.GroupId).NotEmpty().GreaterThan(0);
            // These rules attach no validators, so any page number or size passes here.
            RuleFor(x => x.PageNumber);
            RuleFor(x => x.PageSize);
        }
    }
}
