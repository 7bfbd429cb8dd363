/*
 * Applies the same rules as the add-column validator to a remove-column request. The target
 * identifier and the column identifier must both be present, each with an ObjectId above zero and
 * a TypeId inside its enum.
 */
using Welletec.Polynom.Web.Api.Models.PropertyDefinition;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyDefinition
{
    /// <summary>
    /// Валидатор для <see cref="RemoveColumnRequest"/>
    /// </summary>
    public class RemoveColumnRequestValidator : AbstractValidator<RemoveColumnRequest>
    {
        /// <inheritdoc />
        public RemoveColumnRequestValidator()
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

            RuleFor(x => x.ColumnIdentifier)
                .NotEmpty();

            // Skipped when ColumnIdentifier is null. IsInEnum below likewise rejects a TypeId cast
            // from a number that the enum does not define.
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
