using Welletec.Polynom.Web.Api.Models.Tickets;

using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tickets
{
    /// <summary>
    /// Валидатор запроса подачи жалобы.
    /// </summary>
    public class ReportToAdministratorRequestValidator : AbstractValidator<ReportToAdministratorRequest>
    {
        /// <summary>
        /// Создаёт валидатор запроса подачи жалобы.
        /// </summary>
        public ReportToAdministratorRequestValidator()
        {
            // NotEmpty rejects the default zero and GreaterThan(0) also rejects negative values,
            // so only identifiers of 1 or more pass.
            RuleFor(x => x.TicketId).NotEmpty().GreaterThan(0);
            RuleFor(x => x.Note);
        }
    }
}
