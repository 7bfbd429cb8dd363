/*
 * Checks that a linked property value request names a property owner, a linked element and a
 * property definition, each with a positive object id and a type id that is a defined enum value.
 */
using Welletec.Polynom.Web.Api.Models.PropertyOwner;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyOwner;

public class LinkedPropertyValueRequestValidator : AbstractValidator<LinkedPropertyValueRequest>
{
    public LinkedPropertyValueRequestValidator()
    {
        RuleFor(x => x.PropertyOwner).NotEmpty();
        // When applies to the whole chain, so a null owner gives only the NotEmpty error above,
        // not a failure reading ObjectId.
        RuleFor(x => x.PropertyOwner.ObjectId).NotEmpty().GreaterThan(0).When(x => x.PropertyOwner != null);
        RuleFor(x => x.PropertyOwner.TypeId).IsInEnum().When(x => x.PropertyOwner != null);

        RuleFor(x => x.LinkedElement).NotEmpty();
        RuleFor(x => x.LinkedElement.ObjectId).NotEmpty().GreaterThan(0).When(x => x.LinkedElement != null);
        RuleFor(x => x.LinkedElement.TypeId).IsInEnum().When(x => x.LinkedElement != null);

        RuleFor(x => x.PropertyDefinition).NotEmpty();
        RuleFor(x => x.PropertyDefinition.ObjectId).NotEmpty().GreaterThan(0).When(x => x.PropertyDefinition != null);
        RuleFor(x => x.PropertyDefinition.TypeId).IsInEnum().When(x => x.PropertyDefinition != null);
    }
}
