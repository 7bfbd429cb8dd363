using Welletec.Polynom.Web.Api.Models.Tickets;

using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tickets
{
    /// <summary>
    /// Валидатор запроса табличных свойств заявки.
    /// </summary>
    public class TicketTableRequestValidator : AbstractValidator<TicketTableRequest>
    {
        /// <summary>
        /// Создаёт валидатор запроса табличных свойств заявки
        /// </summary>
        public TicketTableRequestValidator()
        {
            // Same rules as the ticket list request: a defined table type and non-null filter and
            // sort lists.
            RuleFor(x => x.TicketTableType).NotNull().IsInEnum();
            RuleFor(x => x.Filters).NotNull();
            RuleFor(x => x.Sorts).NotNull();
            RuleFor(x => x.PageNumber);
            RuleFor(x => x.PageSize);
        }
    }
}
