using Welletec.Polynom.Web.Api.Models.PropertyDefinition;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyDefinition;

/// <summary>
/// Валидация <see cref="UpdateColumnRequest"/>.
/// </summary>
public class UpdateColumnRequestValidator : AbstractValidator<UpdateColumnRequest>
{
    /// <summary>
    /// Ctor.
    /// </summary>
    public UpdateColumnRequestValidator()
    {
        // The nested ObjectId and TypeId rules below read through Identifier, so they run only
        // when it is present.
        RuleFor(x => x.Identifier).NotEmpty();
        // NotEmpty rejects only the default 0, and GreaterThan(0) also rejects negatives, so -5
        // fails only on the second check.
        RuleFor(x => x.Identifier.ObjectId).NotEmpty().GreaterThan(0).When(x => x.Identifier != null);
        // TypeId must match a defined member of its enum, so an out-of-range integer cast to the
        // enum fails.
        RuleFor(x => x.Identifier.TypeId).IsInEnum().When(x => x.Identifier != null);
        // The same presence and range rules apply to the column's identifier as to the owning
        // identifier.
        RuleFor(x => x.ColumnIdentifier).NotEmpty();
        RuleFor(x => x.ColumnIdentifier.ObjectId).NotEmpty().GreaterThan(0).When(x => x.ColumnIdentifier != null);
        RuleFor(x => x.ColumnIdentifier.TypeId).IsInEnum().When(x => x.ColumnIdentifier != null);
        // These RuleFor calls attach no checks, so any value, including null, passes for these
        // properties.
        RuleFor(x => x.NameInTable);
        RuleFor(x => x.Values);
        RuleFor(x => x.IsDefaultIfEmpty);
        RuleFor(x => x.IsDynamic);
        RuleFor(x => x.IsHidden);
        RuleFor(x => x.IsIndexable);
        RuleFor(x => x.IsMandatory);
        RuleFor(x => x.IsReadOnly);
        RuleFor(x => x.IsUnique);
        RuleFor(x => x.IsUniqueInTable);
    }
}
