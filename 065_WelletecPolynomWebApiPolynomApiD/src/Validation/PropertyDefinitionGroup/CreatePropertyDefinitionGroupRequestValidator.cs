/*
 * Validates a request to create a property definition group: the parent object must be set and,
 * when it is, must carry a positive id and a type id that is a defined enum value.
 */
using Welletec.Polynom.Web.Api.Models.PropertyDefinitionGroup;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyDefinitionGroup;

/// <summary>
/// Валидатор запроса <see cref="CreatePropertyDefinitionGroupRequest"/>.
/// </summary>
public class CreatePropertyDefinitionGroupRequestValidator : AbstractValidator<CreatePropertyDefinitionGroupRequest>
{
    /// <summary>
    /// Конструктор <see cref="CreatePropertyDefinitionGroupRequestValidator"/>.
    /// </summary>
    public CreatePropertyDefinitionGroupRequestValidator()
    {
        RuleFor(x => x.ParentObject)
            .NotEmpty();

        // The When condition covers both checks, so a null parent is reported only by the rule
        // above and its members are never read; an id of 0 fails both NotEmpty and GreaterThan.
        RuleFor(x => x.ParentObject.ObjectId)
            .NotEmpty()
            .GreaterThan(0)
            .When(x => x.ParentObject != null);

        RuleFor(x => x.ParentObject.TypeId)
            .IsInEnum()
            .When(x => x.ParentObject != null);

        RuleFor(x => x.GroupName);
    }
}
