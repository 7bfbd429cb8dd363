using Welletec.Polynom.Web.Api.Models.Table;

using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Table
{
    /// <summary>
    /// Валидатор запроса обновления порядка колонок группы свойств(ProperyGroup)
    /// </summary>
    public class TableColumnDefinitionsOrderRequestValidator : AbstractValidator<TableColumnDefinitionsOrderRequest>
    {
        /// <summary>
        /// Валидатор обновления порядка колонок группы свойств(ProperyGroup) табличной части
        /// </summary>
        public TableColumnDefinitionsOrderRequestValidator()
        {
            // The identifier list must be present, but an empty list passes and duplicates or
            // order are not checked here.
            RuleFor(x => x.ObjectId).NotEmpty().GreaterThan(0);
            RuleFor(x => x.TypeId).NotNull().IsInEnum();
            RuleFor(x => x.TableColumnDefinitionsIdentifiers).NotNull();
        }
    }
}
