/*
 * Rejects an add-column request unless both the target identifier and the column identifier are
 * present. Each of them must also carry a positive ObjectId and a TypeId that is a defined enum
 * value.
 */
using Welletec.Polynom.Web.Api.Models.PropertyDefinition;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyDefinition
{
    /// <summary>
    /// Валидатор для <see cref="AddColumnRequest"/>
    /// </summary>
    public class AddColumnRequestValidator : AbstractValidator<AddColumnRequest>
    {
        /// <inheritdoc />
        public AddColumnRequestValidator()
        {
            RuleFor(x => x.Identifier)
                .NotEmpty();

            // The When guard covers the whole chain, so ObjectId is read only when Identifier
            // exists and a missing identifier is reported once, by the rule above. An ObjectId of
            // 0 fails both checks, while -5 fails only GreaterThan.
            RuleFor(x => x.Identifier.ObjectId)
                .NotEmpty()
                .GreaterThan(0)
                .When(x => x.Identifier != null);

            RuleFor(x => x.Identifier.TypeId)
                .IsInEnum()
                .When(x => x.Identifier != null);

            RuleFor(x => x.ColumnIdentifier)
                .NotEmpty();

            RuleFor(x => x.ColumnIdentifier.ObjectId)
                .NotEmpty()
                .GreaterThan(0)
                .When(x => x.ColumnIdentifier != null);

            RuleFor(x => x.ColumnIdentifier.TypeId)
                .IsInEnum()
                .When(x => x.ColumnIdentifier != null);
        }
    }
}
