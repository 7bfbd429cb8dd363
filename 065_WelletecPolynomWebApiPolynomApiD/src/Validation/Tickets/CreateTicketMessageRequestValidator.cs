/*
 * Declares the checks for a request that adds a message to a ticket: the source object must be
 * given with a positive id and a defined type, and the text must not be null.
 */
using Welletec.Polynom.Web.Api.Models.Tickets;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tickets
{
    /// <summary>
    /// Валидатор, используемый при добавлении нового сообщения к заявке
    /// </summary>
    public class CreateTicketMessageRequestValidator : AbstractValidator<CreateTicketMessageRequest>
    {
        /// <summary>
        /// Создает экземпляр <see cref="CreateTicketMessageRequestValidator"/>
        /// </summary>
        public CreateTicketMessageRequestValidator()
        {
            RuleFor(x => x.Source)
                .NotEmpty();

            // The When guard runs the nested id and type rules only when Source exists, so a null
            // Source is reported once, by the rule above, rather than failing inside these rules.
            RuleFor(x => x.Source.ObjectId)
                .NotEmpty()
                .GreaterThan(0)
                .When(x => x.Source != null);

            RuleFor(x => x.Source.TypeId)
                .NotNull()
                .IsInEnum()
                .When(x => x.Source != null);

            // An empty string passes; only a null text is rejected.
            RuleFor(x => x.Text)
                .NotNull();
        }
    }
}
