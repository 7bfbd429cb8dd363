/*
 * Checks a remove-item request only for an identifier that is present, with a positive ObjectId
 * and a defined TypeId. The four typed value rules declare no checks and accept any value.
 */
using Welletec.Polynom.Web.Api.Models.PropertyDefinition;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyDefinition
{
    /// <summary>
    /// Валидатор для <see cref="RemoveItemRequest"/>
    /// </summary>
    public class RemoveItemRequestValidator : AbstractValidator<RemoveItemRequest>
    {
        /// <inheritdoc />
        public RemoveItemRequestValidator()
        {
            RuleFor(x => x.Identifier)
                .NotEmpty();

            // Runs only when Identifier is non-null, so the nested ObjectId is never read from a
            // missing identifier; for example, 0 or -1 fails here.
            RuleFor(x => x.Identifier.ObjectId)
                .NotEmpty()
                .GreaterThan(0)
                .When(x => x.Identifier != null);

            RuleFor(x => x.Identifier.TypeId)
                .IsInEnum()
                .When(x => x.Identifier != null);

            RuleFor(x => x.StringValue);

            RuleFor(x => x.IntegerValue);

            RuleFor(x => x.DoubleValue);

            RuleFor(x => x.BoolValue);
        }
    }
}
