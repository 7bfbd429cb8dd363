using Welletec.Polynom.Web.Api.Models.Tickets;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tickets
{
    /// <summary>
    /// Валидатор <see cref="ExecuteBusinessProcessCommandRequest"/>, используемый для выполнения БП-команды для заявки
    /// </summary>
    public class ExecuteBusinessProcessCommandRequestValidator : AbstractValidator<ExecuteBusinessProcessCommandRequest>
    {
        /// <summary>
        /// Создает экземпляр <see cref="ExecuteBusinessProcessCommandRequestValidator"/>
        /// </summary>
        public ExecuteBusinessProcessCommandRequestValidator()
        {
            // Both the ticket identifier and the command number must be positive. A value of 0
            // fails NotEmpty, and a value of -1 fails GreaterThan.
            RuleFor(x => x.TicketId)
                .NotEmpty()
                .GreaterThan(0);

            RuleFor(x => x.CommandNumber)
                .NotEmpty()
                .GreaterThan(0);

            RuleFor(x => x.Note);

            RuleFor(x => x.UserId);
        }
    }
}
