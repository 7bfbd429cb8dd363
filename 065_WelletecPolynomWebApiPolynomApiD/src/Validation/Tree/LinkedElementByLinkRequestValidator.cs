using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;


namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    /// <summary>
    /// Валидатор запроса получения данных об объекте связи по ссылке на этот объект
    /// </summary>
    public class LinkedElementByLinkRequestValidator : AbstractValidator<LinkedElementByLinkRequest>
    {
        /// <summary>
        /// Конструктор валидатора
        /// </summary>
        public LinkedElementByLinkRequestValidator()
        {
            // Both identifiers must be positive: 0 fails NotEmpty, and a negative value fails
            // GreaterThan(0).
            RuleFor(x => x.LinkId).NotEmpty().GreaterThan(0);
			// The object identifier follows the same rule as the link identifier.
			RuleFor(x => x.ObjectId).NotEmpty().GreaterThan(0);
        }
    }
}
