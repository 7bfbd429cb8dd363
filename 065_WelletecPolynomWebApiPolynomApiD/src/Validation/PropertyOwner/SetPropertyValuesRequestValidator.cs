/*
 * Validates a request that sets property values on an owner object. The owner must be set with a
 * positive id and a defined type. The values container must be set, with each typed collection in
 * it non-null. The property list must be non-empty and contain no empty entries. Nested rules sit
 * inside When blocks, so they run only when their parent object exists.
 */
using Welletec.Polynom.Web.Api.Models.PropertyOwner;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyOwner;

/// <summary>
/// Валидатор запроса <see cref="SetPropertyValuesRequest"/>.
/// </summary>
public class SetPropertyValuesRequestValidator : AbstractValidator<SetPropertyValuesRequest>
{
    /// <summary>
    /// Конструктор <see cref="SetPropertyValuesRequestValidator"/>.
    /// </summary>
    public SetPropertyValuesRequestValidator()
    {

        RuleFor(x => x.PropertyOwner)
            .NotEmpty();

        // Every rule inside this block shares the null check, so a missing owner yields a single
        // error from the rule above rather than failing on member access.
        When(x => x.PropertyOwner != null, () =>
        {

        RuleFor(x => x.PropertyOwner.ObjectId)
            .NotEmpty()
            .GreaterThan(0);

        RuleFor(x => x.PropertyOwner.TypeId)
            .IsInEnum();
        });

        RuleFor(x => x.Values)
            .NotEmpty();

        When(x => x.Values != null, () =>
        {

        // NotNull rather than NotEmpty is used here and for each collection below, so an empty
        // collection passes but a null one fails.
        RuleFor(x => x.Values.BinaryProperties)
            .NotNull();

        RuleFor(x => x.Values.BooleanProperties)
            .NotNull();

        RuleFor(x => x.Values.ColorProperties)
            .NotNull();

        RuleFor(x => x.Values.DateTimeProperties)
            .NotNull();

        RuleFor(x => x.Values.DoubleProperties)
            .NotNull();

        RuleFor(x => x.Values.EnumBoolProperties)
            .NotNull();

        RuleFor(x => x.Values.EnumDoubleProperties)
            .NotNull();

        RuleFor(x => x.Values.EnumIntProperties)
            .NotNull();

        RuleFor(x => x.Values.EnumProperties)
            .NotNull();

        RuleFor(x => x.Values.EnumStringProperties)
            .NotNull();

        RuleFor(x => x.Values.GuidProperties)
            .NotNull();

        RuleFor(x => x.Values.ImageProperties)
            .NotNull();

        RuleFor(x => x.Values.IntegerProperties)
            .NotNull();

        RuleFor(x => x.Values.OpticProperties)
            .NotNull();

        RuleFor(x => x.Values.RtfProperties)
            .NotNull();

        RuleFor(x => x.Values.SetProperties)
            .NotNull();

        RuleFor(x => x.Values.StringProperties)
            .NotNull();

        RuleFor(x => x.Values.TableProperties)
        .NotNull();
        });

        RuleFor(x => x.Properties)
            .NotEmpty();

        // Each entry must be non-empty as well; a null list gives no element errors here and is
        // reported by the rule above.
        RuleForEach(x => x.Properties)
            .NotEmpty();
    }
}
