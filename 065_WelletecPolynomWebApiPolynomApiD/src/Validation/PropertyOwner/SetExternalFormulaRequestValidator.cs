/*
 * Validates a SetExternalFormulaRequest: Definition and PropertyOwner must be present, each with a
 * positive ObjectId and a TypeId defined in its enum.
 */
using Welletec.Polynom.Web.Api.Models.PropertyOwner;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyOwner
{
	/// <summary>
	/// Валидатор запроса <see cref="SetExternalFormulaRequest"/>.
	/// </summary>
	public class SetExternalFormulaRequestValidator : AbstractValidator<SetExternalFormulaRequest>
	{
		/// <summary>
		/// Создает экземпляр <see cref="SetExternalFormulaRequestValidator"/>.
		/// </summary>
		public SetExternalFormulaRequestValidator()
		{
			RuleFor(x => x.Definition)
			   .NotEmpty();
			// When skips this rule for a null Definition, leaving that case to the rule above;
			// ObjectId 0 fails both NotEmpty and GreaterThan, while -5 fails only GreaterThan.
			RuleFor(x => x.Definition.ObjectId)
			   .NotEmpty().GreaterThan(0)
			   .When(x => x.Definition != null);
			RuleFor(x => x.Definition.TypeId).IsInEnum().When(x => x.Definition != null);
			RuleFor(x => x.PropertyOwner)
			   .NotEmpty();
			RuleFor(x => x.PropertyOwner.ObjectId)
			   .NotEmpty().GreaterThan(0)
			   .When(x => x.PropertyOwner != null);
			RuleFor(x => x.PropertyOwner.TypeId).IsInEnum().When(x => x.PropertyOwner != null);
		}
	}
}
