/*
 * Validates sign-in requests: a storage identifier is always required, while login and password
 * are checked only when the current HTTP context has no access token.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Login;
using Welletec.Polynom.Web.Core.Interfaces;
using Welletec.Polynom.Web.Localization.Resources;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.Identity.Validation;

public class SignInRequestValidation : AbstractValidator<SignInRequest>
{
    private readonly IHttpContextService _httpContextService;

    public SignInRequestValidation(IHttpContextService httpContextService)
    {
        _httpContextService = httpContextService;

        // Empty strings also fail, since All is true over no characters.
        RuleFor(e => e.StorageId)
            .NotNull()
            .Must(value => !value.All(char.IsWhiteSpace))
            .WithMessage(_ => ErrorStrings.StorageIdCannotBeEmpty);

        // Checked once, in the constructor, so the login and password rules depend on the token
        // state when the validator is built.
        if (!_httpContextService.HasAccessToken)
        {
            RuleFor(e => e)
                .Must(IsValidLogin)
                .WithMessage(_ => ErrorStrings.LoginCannotBeEmpty);

            RuleFor(e => e)
                .Must(IsValidPassword)
                .WithMessage(_ => ErrorStrings.PasswordCannotBeEmpty);
        }
    }

    private bool IsValidLogin(SignInRequest request)
    {
        // Whitespace-only logins pass, unlike the storage identifier.
        return !string.IsNullOrEmpty(request.Login);
    }

    private bool IsValidPassword(SignInRequest request)
    {
        return !string.IsNullOrEmpty(request.Password);
    }
}
