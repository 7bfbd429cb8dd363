/*
 * Requires a group with a positive ObjectId and a defined enum TypeId, and a non-null Columns.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Table;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Table
{
    public class TableSettingsRequestValidator : AbstractValidator<TableSettingsRequest>
    {
        public TableSettingsRequestValidator()
        {
            RuleFor(x => x.Group).NotEmpty();
            // With no stop mode set, the When guards skip the member rules when Group is null, so
            // only the NotEmpty on Group reports it.
            RuleFor(x => x.Group.ObjectId).NotEmpty().GreaterThan(0).When(x => x.Group != null);
            RuleFor(x => x.Group.TypeId).NotNull().IsInEnum().When(x => x.Group != null);
            RuleFor(x => x.Columns).NotNull();
        }
    }
}
