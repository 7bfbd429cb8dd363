/*
 * Requires the client types value to be present and accepted by IsInEnum, so a numeric value with
 * no declared meaning fails.
 */
using Welletec.Polynom.Web.Api.Models.Login;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Login;

/// <summary>
/// Валидация <see cref="SignOutRequest"/>.
/// </summary>
public class SignOutRequestValidator : AbstractValidator<SignOutRequest>
{
    /// <summary>
    /// Ctor.
    /// </summary>
    public SignOutRequestValidator()
    {
        RuleFor(x => x.ClientTypes).NotNull().IsInEnum();
    }
}
