/*
 * Requires a positive link instance id and a non-null collection of property definitions, the same
 * rules as the add-properties validator.
 */
using Welletec.Polynom.Web.Api.Models.LinkInstance;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.LinkInstance;

/// <summary>
/// Валидация <see cref="DeletePropertiesRequest"/>.
/// </summary>
public class DeletePropertiesRequestValidator : AbstractValidator<DeletePropertiesRequest>
{
    public DeletePropertiesRequestValidator()
    {
        RuleFor(x => x.LinkInstanceId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.PropertyDefinitions).NotNull();
    }
}
