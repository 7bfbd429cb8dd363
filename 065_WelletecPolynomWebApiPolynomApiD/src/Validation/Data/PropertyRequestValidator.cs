/*
 * Validates a property request: PropertyOwner and PropertyDefinition must both be given, each
 * carrying a positive ObjectId and a TypeId that is a declared enum value.
 */
using Welletec.Polynom.Web.Api.Data;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Data
{
    /// <summary>
    ///     Валидатор модели запроса свойства объекта
    /// </summary>
    public class PropertyRequestValidator : AbstractValidator<PropertyRequest>
    {
        /// <summary>
        ///     Конструктор валидатора модели запроса свойства объекта
        /// </summary>
        public PropertyRequestValidator()
        {
            RuleFor(x => x.PropertyOwner).NotEmpty();
            // ObjectId 0 counts as empty and also fails GreaterThan(0); the When guard stops the
            // nested access on a null PropertyOwner.
            RuleFor(x => x.PropertyOwner.ObjectId).NotEmpty().GreaterThan(0).When(x => x.PropertyOwner != null);
            RuleFor(x => x.PropertyOwner.TypeId).NotNull().IsInEnum().When(x => x.PropertyOwner != null);

            RuleFor(x => x.PropertyDefinition).NotEmpty();
            RuleFor(x => x.PropertyDefinition.ObjectId).NotEmpty().GreaterThan(0).When(x => x.PropertyDefinition != null);
            RuleFor(x => x.PropertyDefinition.TypeId).NotNull().IsInEnum().When(x => x.PropertyDefinition != null);
        }
    }
}
