/*
 * Requires a positive GroupId and a non-empty TypeId for a new property definition; the remaining
 * fields carry no checks.
 */
using Welletec.Polynom.Web.Api.Models.PropertyDefinition;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyDefinition
{
    /// <summary>
    /// Валидатор для <see cref="CreatePropertyDefinitionRequest"/>
    /// </summary>
    public class CreatePropertyDefinitionRequestValidator : AbstractValidator<CreatePropertyDefinitionRequest>
    {
        /// <inheritdoc />
        public CreatePropertyDefinitionRequestValidator()
        {
            // NotEmpty rejects 0 and GreaterThan rejects negatives, so only values from 1 upward
            // pass.
            RuleFor(x => x.GroupId)
                .NotEmpty()
                .GreaterThan(0);

            // NotEmpty fails on null or on the default value of the property's type.
            RuleFor(x => x.TypeId)
                .NotEmpty();

            RuleFor(x => x.Name);

            RuleFor(x => x.Description);

            RuleFor(x => x.Code);

            RuleFor(x => x.MeasureEntityId);
        }
    }
}
