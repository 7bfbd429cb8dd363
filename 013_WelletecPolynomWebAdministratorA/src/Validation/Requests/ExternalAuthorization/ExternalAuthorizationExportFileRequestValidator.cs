/*
 * Validates a request for an external authorization settings export file: SessionId must be
 * non-null and not blank, and Name must not be empty.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.ExternalAuthorization;
using FluentValidation;
namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.ExternalAuthorization;

/// <summary>
/// Валидатор запроса файла экспорта настроек внешней авторизации
/// </summary>
public class ExternalAuthorizationExportFileRequestValidator : AbstractValidator<IExternalAuthorizationExportFileRequest>
{
    /// <summary>
    /// Конструктор
    /// </summary>
    public ExternalAuthorizationExportFileRequestValidator()
    {
        // Null passes the Must lambda and is reported by NotNull alone, while "" and "  " fail
        // Must.
        RuleFor(x => x.SessionId)
            .NotNull()
            .Must(userName => userName == null || !userName.All(c => char.IsWhiteSpace(c)));

        RuleFor(x => x.Name)
            .NotEmpty();
    }
}
