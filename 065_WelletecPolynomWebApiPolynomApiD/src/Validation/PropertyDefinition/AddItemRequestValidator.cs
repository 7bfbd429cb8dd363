/*
 * Checks an add-item request for an identifier that is present, with a positive ObjectId and a
 * defined TypeId enum value. The description and the typed values are declared without validators,
 * so they accept any content.
 */
using Welletec.Polynom.Web.Api.Models.PropertyDefinition;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyDefinition
{
    /// <summary>
    /// Валидатор для <see cref="AddItemRequest"/>
    /// </summary>
    public class AddItemRequestValidator : AbstractValidator<AddItemRequest>
    {
        /// <inheritdoc />
        public AddItemRequestValidator()
        {
            RuleFor(x => x.Identifier)
                .NotEmpty();

            RuleFor(x => x.Identifier.ObjectId)
                .NotEmpty()
                .GreaterThan(0)
                .When(x => x.Identifier != null);

            RuleFor(x => x.Identifier.TypeId)
                .IsInEnum()
                .When(x => x.Identifier != null);

            // No validator is chained to this or the following value rules, so they never produce
            // a failure.
            RuleFor(x => x.Description);

            RuleFor(x => x.BoolValue);

            RuleFor(x => x.DoubleValue);

            RuleFor(x => x.IntegerValue);

            RuleFor(x => x.StringValue);
        }
    }
}
