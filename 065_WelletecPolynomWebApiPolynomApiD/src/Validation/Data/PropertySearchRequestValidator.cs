using Welletec.Polynom.Web.Api.Data;
using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Requests.Search;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Data
{
    /// <summary>
    ///     Валидатор модели запроса на поиск объектов по значениям свойств
    /// </summary>
    public class PropertySearchRequestValidator : AbstractValidator<PropertySearchRequest>
    {
        /// <summary>
        ///     Конструктор валидатора модели запроса на поиск объектов по значениям свойств
        /// </summary>
        public PropertySearchRequestValidator()
        {
            // Condition has no validators attached, so it is accepted as sent.
            RuleFor(x => x.Condition);

            // The scope is optional here. Its identifier and type are checked only when a scope is
            // supplied, and a null scope passes.
            When(x => x.OwnerScope != null, () =>
            {
                RuleFor(x => x.OwnerScope.ObjectId).NotEmpty().GreaterThan(0);
                RuleFor(x => x.OwnerScope.TypeId).NotNull().IsInEnum();
            });

            // Paging and values carry no constraints in this validator.
            RuleFor(x => x.PageNumber);
            RuleFor(x => x.PageSize);
            RuleFor(x => x.Values);
        }
    }
}
