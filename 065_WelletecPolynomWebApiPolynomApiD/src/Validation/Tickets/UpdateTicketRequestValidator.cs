/*
 * Checks an update-ticket request with FluentValidation. Only the object id and type id carry
 * constraints; each other property gets a RuleFor with no validator attached, so it adds no check.
 */
using Welletec.Polynom.Web.Api.Models.Tickets;

using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tickets
{
    /// <summary>
    /// Валидатор запроса обновления свойств заявки.
    /// </summary>
    public class UpdateTicketRequestValidator : AbstractValidator<UpdateTicketRequest>
    {
        /// <summary>
        /// Создаёт валидатор запроса обновления свойств заявки.
        /// </summary>
        public UpdateTicketRequestValidator()
        {
            // NotEmpty alone lets negative ids through, so GreaterThan(0) is what rejects them.
            // For example, -5 passes NotEmpty but fails GreaterThan.
            RuleFor(x => x.ObjectId).NotEmpty().GreaterThan(0);
            // IsInEnum fails for an integer cast to the enum that matches no defined member.
            RuleFor(x => x.TypeId).NotNull().IsInEnum();
            // No validator follows, so any value passes, null included.
            RuleFor(x => x.Description);
            RuleFor(x => x.IsNeededToResetApprovers);
            RuleFor(x => x.IsNeededToResetExecutors);
            RuleFor(x => x.Name);
            RuleFor(x => x.Nature);
            RuleFor(x => x.Number);
            RuleFor(x => x.ObjectLocationNote);
            RuleFor(x => x.PlannedDateOfCompletion);
            RuleFor(x => x.Priority);
            RuleFor(x => x.Properties);
            RuleFor(x => x.StructureItem);
            RuleFor(x => x.StructureItem);
            RuleFor(x => x.StructureItemLocationNote);
            RuleFor(x => x.StructureItemLocationNote);
            RuleFor(x => x.TicketObject);
            RuleFor(x => x.Values);
        }
    }
}
