using Welletec.Polynom.Web.Api.Data;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Data
{
    /// <summary>
    ///     Валидатор модели запроса на сохранение условия поиска объектов по значениям свойств
    /// </summary>
    public class PropertySearchSaveRequestValidator : AbstractValidator<PropertySearchSaveRequest>
    {
        /// <summary>
        ///     Конструктор валидатора модели запроса на сохранение условия поиска объектов по значениям свойств
        /// </summary>
        public PropertySearchSaveRequestValidator()
        {
            // Saving a search requires an owning scope with a positive identifier and a defined
            // type.
            RuleFor(x => x.OwnerScope).NotEmpty();
            RuleFor(x => x.OwnerScope.ObjectId).NotEmpty().GreaterThan(0).When(x => x.OwnerScope != null);
            RuleFor(x => x.OwnerScope.TypeId).NotNull().IsInEnum().When(x => x.OwnerScope != null);

            // NotEmpty on a string rejects null, empty and whitespace-only names.
            RuleFor(x => x.Name).NotEmpty();
        }
    }
}
