/*
 * Validates a SetFormulaPropertyValueRequest: PropertyOwner must carry a positive ObjectId and a
 * defined TypeId, and Properties must hold at least one item, each checked by
 * FormulaPropertyValueItemValidator.
 */
using Welletec.Polynom.Web.Api.Data.ValueData;
using Welletec.Polynom.Web.Api.Models.PropertyOwner;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyOwner
{
	/// <summary>
	/// Валидатор запроса <see cref="SetFormulaPropertyValueRequest"/>.
	/// </summary>
	public class SetFormulaPropertyValueRequestValidator : AbstractValidator<SetFormulaPropertyValueRequest>
	{
		/// <summary>
		/// Создает экземпляр <see cref="SetFormulaPropertyValueRequestValidator"/>.
		/// </summary>
		public SetFormulaPropertyValueRequestValidator()
		{
			RuleFor(x => x.PropertyOwner)
			   .NotEmpty();
			RuleFor(x => x.PropertyOwner.ObjectId)
			   .NotEmpty().GreaterThan(0)
			   .When(x => x.PropertyOwner != null);
			RuleFor(x => x.PropertyOwner.TypeId).IsInEnum().When(x => x.PropertyOwner != null);
			// NotEmpty fails on both a null and a zero-length Properties collection.
			RuleFor(x => x.Properties)
			   .NotEmpty();
			// Each element is checked on its own, and a null element fails NotEmpty.
			RuleForEach(x => x.Properties)
			   .NotEmpty().SetValidator(new FormulaPropertyValueItemValidator());
		}
	}
}
