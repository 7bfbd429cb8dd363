using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;


namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    /// <summary>
    /// Валидатор запроса получения дерева элементов журнала событий
    /// </summary>
    public class EventLogTreeRequestValidator : AbstractValidator<EventLogTreeRequest>
    {
        /// <summary>
        /// Конструктор валидатора
        /// </summary>
        public EventLogTreeRequestValidator()
        {
            // Rules with no validator attached, like this one and those for From, To and Refresh,
            // add no checks and accept any value, null included.
            RuleFor(x => x.FilterString);
            // IsInEnum rejects a number that matches no member of the enum.
            RuleFor(x => x.FilterOptions).NotNull().IsInEnum();
            RuleFor(x => x.From);
            RuleFor(x => x.To);
            RuleFor(x => x.Refresh);
        }
    }
}
