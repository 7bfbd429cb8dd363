/*
 * Validates a SetLinkedPropertyValuesRequest: PropertyOwner must be present with a positive
 * ObjectId and a defined TypeId, and a non-empty Properties list is checked item by item by
 * LinkedPropertyValueItemValidator.
 */
using Welletec.Polynom.Web.Api.Data.ValueData;
using Welletec.Polynom.Web.Api.Models.PropertyOwner;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyOwner
{
	/// <summary>
	/// Валидатор запроса <see cref="SetLinkedPropertyValuesRequest"/>.
	/// </summary>
	public class SetLinkedPropertyValuesRequestValidator : AbstractValidator<SetLinkedPropertyValuesRequest>
	{
		/// <summary>
		/// Создает экземпляр <see cref="SetLinkedPropertyValuesRequestValidator"/>.
		/// </summary>
		public SetLinkedPropertyValuesRequestValidator()
		{
			RuleFor(x => x.PropertyOwner)
			   .NotEmpty();
			// The guard keeps a null PropertyOwner from being dereferenced here; NotEmpty and
			// GreaterThan(0) together reject 0 and any negative ObjectId.
			RuleFor(x => x.PropertyOwner.ObjectId)
			   .NotEmpty().GreaterThan(0)
			   .When(x => x.PropertyOwner != null);
			RuleFor(x => x.PropertyOwner.TypeId).IsInEnum().When(x => x.PropertyOwner != null);
			RuleFor(x => x.Properties)
			   .NotEmpty();
			RuleForEach(x => x.Properties)
			   .NotEmpty().SetValidator(new LinkedPropertyValueItemValidator());
		}
	}
}
