using Welletec.Polynom.Web.Api.Models.Table;

using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Table
{
    /// <summary>
    /// Валидатор запрос на получение отчёта колонок по группе табличной части
    /// </summary>
    public class TableRequestValidator : AbstractValidator<TableRequest>
    {
        /// <summary>
        /// Валидатор запроса на получение отчёта колонок по группе табличной части
        /// </summary>
        public TableRequestValidator()
        {
            // A null Group fails NotEmpty. The nested identifier and type below are then checked
            // with the same positive-id and declared-enum rules.
            RuleFor(x => x.Group).NotEmpty();
            RuleFor(x => x.Group.ObjectId).NotEmpty().GreaterThan(0).When(x => x.Group != null);
            RuleFor(x => x.Group.TypeId).NotNull().IsInEnum().When(x => x.Group != null);
            RuleFor(x => x.Filters).NotNull();
            RuleFor(x => x.Sorts).NotNull();
            RuleFor(x => x.PageNumber);
            RuleFor(x => x.PageSize);
        }
    }
}
