using Welletec.Polynom.Web.Api.Models.Tickets;

using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tickets
{
    /// <summary>
    /// Валидатор запроса отзыва жалобы на согласование.
    /// </summary>
    public class RevokeRequestValidator : AbstractValidator<RevokeRequest>
    {
        /// <summary>
        /// Создаёт валидатор запроса отмены жалобы.
        /// </summary>
        public RevokeRequestValidator()
        {
            // Only positive ticket identifiers pass. Zero is rejected as empty and negative
            // numbers fail the GreaterThan check.
            RuleFor(x => x.TicketId).NotEmpty().GreaterThan(0);
            RuleFor(x => x.Note);
        }
    }
}
