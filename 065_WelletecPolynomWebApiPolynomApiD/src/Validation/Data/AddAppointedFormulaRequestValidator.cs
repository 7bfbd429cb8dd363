/*
 * Rejects an AddAppointedFormulaRequest unless it has a formula appointer, a target qualifier and
 * a formula, each with a positive ObjectId. The appointer and the target qualifier must also have
 * a TypeId that is a defined enum member.
 */
using FluentValidation;

using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Formula;


namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Data
{
    public class AddAppointedFormulaRequestValidator : AbstractValidator<AddAppointedFormulaRequest>
    {
        public AddAppointedFormulaRequestValidator()
        {
            RuleFor(x => x.FormulaAppointer).NotEmpty();

            // The When guard skips these nested rules while FormulaAppointer is null. That keeps
            // the selector from reading through null, and the NotEmpty rule above reports the
            // missing object.
            RuleFor(x => x.FormulaAppointer.ObjectId).NotEmpty().GreaterThan(0).When(x => x.FormulaAppointer != null);

            RuleFor(x => x.FormulaAppointer.TypeId).NotNull().IsInEnum().When(x => x.FormulaAppointer != null);

            RuleFor(x => x.FormulaTargetQualifier).NotEmpty();

            RuleFor(x => x.FormulaTargetQualifier.ObjectId).NotEmpty().GreaterThan(0).When(x => x.FormulaTargetQualifier != null);

            RuleFor(x => x.FormulaTargetQualifier.TypeId).NotNull().IsInEnum().When(x => x.FormulaTargetQualifier != null);

            RuleFor(x => x.Formula).NotEmpty();

            RuleFor(x => x.Formula.ObjectId).NotEmpty().GreaterThan(0).When(x => x.Formula != null);
        }
    }
}
