/*
 * Checks a request that creates a ticket or change task, but only FileNames and Properties are
 * actually constrained.
 */
using Welletec.Polynom.Web.Api.Models.Tickets;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tickets
{
    /// <summary>
    /// Валидатор, используемый при создании заявки/задания на изменение
    /// </summary>
    public class CreateTicketRequestValidator : AbstractValidator<CreateTicketRequest>
    {
        /// <summary>
        /// Создает экземпляр <see cref="CreateTicketRequestValidator"/>
        /// </summary>
        public CreateTicketRequestValidator()
        {
            // A RuleFor with no validator adds no check, so Description, Name, Nature,
            // PlannedDateOfCompletion, Priority, StructureItem and TicketObject accept any value,
            // null included.
            RuleFor(x => x.Description);

            // This rule rejects a null FileNames collection but accepts an empty one.
            RuleFor(x => x.FileNames).NotNull();

            RuleFor(x => x.Name);

            RuleFor(x => x.Nature);

            RuleFor(x => x.PlannedDateOfCompletion);

            RuleFor(x => x.Priority);

            RuleFor(x => x.Properties).NotNull();

            RuleFor(x => x.StructureItem);

            RuleFor(x => x.TicketObject);
        }
    }
}
