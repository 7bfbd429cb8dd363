/*
 * Registers a rule for the refresh token with no validators attached, so any value passes, null
 * included.
 */
using Welletec.Polynom.Web.Api.Models.Login;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Login;

/// <summary>
/// Валидация <see cref="UpdateTokenRequest"/>.
/// </summary>
public class RefreshTokenRequestValidator : AbstractValidator<UpdateTokenRequest>
{
    /// <summary>
    /// Ctor.
    /// </summary>
    public RefreshTokenRequestValidator()
    {
        RuleFor(x => x.RefreshToken);
    }
}
