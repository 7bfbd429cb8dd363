/*
 * Validates a move request: the object being moved needs an identifier that is present, with a
 * positive ObjectId and a defined TypeId, and the destination GroupId must be positive.
 */
using Welletec.Polynom.Web.Api.Models.PropertyDefinition;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyDefinition
{
    /// <summary>
    /// Валидатор для <see cref="MoveToPropertyDefinitionGroupRequest"/>
    /// </summary>
    public class MoveToPropertyDefinitionGroupRequestValidator : AbstractValidator<MoveToPropertyDefinitionGroupRequest>
    {
        /// <inheritdoc />
        public MoveToPropertyDefinitionGroupRequestValidator()
        {
            RuleFor(x => x.ObjectIdentifier)
                .NotEmpty();

            // Guarded by the null check on ObjectIdentifier, so the nested property is read only
            // when its parent exists. A missing identifier is reported by the rule above instead.
            RuleFor(x => x.ObjectIdentifier.ObjectId)
                .NotEmpty()
                .GreaterThan(0)
                .When(x => x.ObjectIdentifier != null);

            RuleFor(x => x.ObjectIdentifier.TypeId)
                .IsInEnum()
                .When(x => x.ObjectIdentifier != null);

            RuleFor(x => x.GroupId)
                .NotEmpty()
                .GreaterThan(0);
        }
    }
}
