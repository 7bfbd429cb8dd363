/*
 * Requires a positive link instance id and a non-null collection of property definitions; the
 * definitions themselves are not inspected here.
 */
using Welletec.Polynom.Web.Api.Models.LinkInstance;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.LinkInstance;

/// <summary>
/// Валидация <see cref="AddPropertiesRequest"/>.
/// </summary>
public class AddPropertiesRequestValidator : AbstractValidator<AddPropertiesRequest>
{
    public AddPropertiesRequestValidator()
    {
        // A value of 0 fails NotEmpty, and -5 passes NotEmpty but fails GreaterThan.
        RuleFor(x => x.LinkInstanceId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.PropertyDefinitions).NotNull();
    }
}
