using Welletec.Polynom.Web.Api.Data.ValueData;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyOwner
{
	/// <summary>
	/// An item of <see cref="Welletec.Polynom.Web.Api.Models.PropertyOwner.SetLinkedPropertyValuesRequest"/>:
	/// the linked property must be given, with a positive id and a defined type.
	/// </summary>
	public class LinkedPropertyValueItemValidator : AbstractValidator<LinkedPropertyValueItem>
	{
		public LinkedPropertyValueItemValidator()
		{
			RuleFor(x => x.LinkedProperty)
			   .NotEmpty();
			RuleFor(x => x.LinkedProperty.ObjectId)
			   .NotEmpty().GreaterThan(0).When(x => x.LinkedProperty != null);
			RuleFor(x => x.LinkedProperty.TypeId).IsInEnum().When(x => x.LinkedProperty != null);
		}
	}

	/// <summary>
	/// An item of <see cref="Welletec.Polynom.Web.Api.Models.PropertyOwner.SetFormulaPropertyValueRequest"/>:
	/// the formula information must be given.
	/// </summary>
	public class FormulaPropertyValueItemValidator : AbstractValidator<FormulaPropertyValueItem>
	{
		public FormulaPropertyValueItemValidator()
		{
			RuleFor(x => x.PropertyFormulaInfo)
			   .NotEmpty();
		}
	}
}
