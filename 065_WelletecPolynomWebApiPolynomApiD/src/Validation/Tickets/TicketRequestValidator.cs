using Welletec.Polynom.Web.Api.Models.Tickets;

using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tickets
{
    /// <summary>
    /// Валидатор запроса списка заявок.
    /// </summary>
    public class TicketRequestValidator : AbstractValidator<TicketRequest>
    {
        /// <summary>
        /// Создаёт валидатор запроса списка заявок.
        /// </summary>
        public TicketRequestValidator()
        {
            // IsInEnum rejects numeric values that match no declared member, for example a cast
            // integer sent by the client.
            RuleFor(x => x.TicketTableType).NotNull().IsInEnum();
            // The filter and sort lists must be present, although an empty list passes.
            RuleFor(x => x.Filters).NotNull();
            RuleFor(x => x.Sorts).NotNull();
            RuleFor(x => x.PageNumber);
            RuleFor(x => x.PageSize);
        }
    }
}
