/*
 * Requires a non-empty storage id, login and password, and a client type that matches a declared
 * enum value; the module name is not checked.
 */
using Welletec.Polynom.Web.Api.Models.Login;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Login;

/// <summary>
/// Валидация <see cref="SignInRequest"/>.
/// </summary>
public class SignInRequestValidator : AbstractValidator<SignInRequest>
{
    /// <summary>
    /// Ctor.
    /// </summary>
    public SignInRequestValidator()
    {
        RuleFor(x => x.StorageId).NotEmpty();
        RuleFor(x => x.Login).NotEmpty();
        RuleFor(x => x.Password).NotEmpty();
        RuleFor(x => x.ModuleName);
        // An integer cast to the enum that matches no declared member fails this check.
        RuleFor(x => x.ClientType).IsInEnum();
    }
}
