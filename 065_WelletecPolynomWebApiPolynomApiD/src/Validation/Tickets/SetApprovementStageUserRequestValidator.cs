using Welletec.Polynom.Web.Api.Models.Tickets;

using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tickets;

/// <summary>
/// Валидатор запроса на заполнение этапов согласования пользователями заявки.
/// </summary>
public class SetApprovementStageUserRequestValidator : AbstractValidator<SetApprovementStageUserRequest>
{
    /// <summary>
    /// Создаёт валидатор запроса заполнения этапов согласования пользователями заявки.
    /// </summary>
    public SetApprovementStageUserRequestValidator()
    {
        // All three values must be 1 or more, so stage numbering is expected to start at 1, not 0.
        RuleFor(x => x.TicketId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.UserId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.ApprovementStageNumber).NotEmpty().GreaterThan(0);
    }
}
