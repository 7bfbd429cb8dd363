using Welletec.Polynom.Web.Api.Models.Tickets;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tickets
{
    /// <summary>
    /// Валидатор <see cref="RemoveApprovementStageRequest"/>
    /// </summary>
    /// <seealso cref="Welletec.Polynom.Web.Api.Models.Tickets.RemoveApprovementStageRequest" />
    public class RemoveApprovementStageRequestValidator:AbstractValidator<RemoveApprovementStageRequest>
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="RemoveApprovementStageRequestValidator" />
        /// </summary>
        public RemoveApprovementStageRequestValidator()
        {
            // The ticket identifier and the stage number must both be strictly positive. A stage
            // number of 0 is rejected, so stage numbering starts at 1.
            RuleFor(x => x.TicketId).NotEmpty().GreaterThan(0);
            RuleFor(x => x.ApprovementStageNumber).NotEmpty().GreaterThan(0);
        }
    }
}
