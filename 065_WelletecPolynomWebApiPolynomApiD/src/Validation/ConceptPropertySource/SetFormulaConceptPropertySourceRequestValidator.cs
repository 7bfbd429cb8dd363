/*
 * Validates a request that assigns a formula to a concept property source. It checks three
 * references the same way (the source, the property owner and the formula): each must be non-null,
 * with a positive id and a type id that is a defined enum value. The nested id and type checks of
 * a reference run only when that reference is present, so a null reference gives a single error
 * instead of a failure reading its members.
 */
using FluentValidation;
using Welletec.Polynom.Web.Localization;
using Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.ConceptPropertySource
{
	public class SetFormulaConceptPropertySourceRequestValidator : AbstractValidator<SetFormulaConceptPropertySourceRequest>
	{
		public SetFormulaConceptPropertySourceRequestValidator ()
		{
			RuleFor(x => x.ConceptPropertySource)
				.NotEmpty()
				.WithName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_ALIAS);
			RuleFor(x => x.ConceptPropertySource.ObjectId)
				.NotEmpty()
				.GreaterThan(0)
				.WithName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_ALIAS_ID)
				.When(x => x.ConceptPropertySource != null);
			RuleFor(x => x.ConceptPropertySource.TypeId)
				.NotNull()
				.IsInEnum()
				.WithName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_ALIAS_TYPE_ID)
				.When(x => x.ConceptPropertySource != null);
			// The owner checks do not depend on the source checks above, so one request can
			// collect failures from all three references at once.
			RuleFor(x => x.PropertyOwner)
				.NotEmpty()
				.WithName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_FORMULA_OWNER);
			RuleFor(x => x.PropertyOwner.ObjectId)
				.NotEmpty()
				.GreaterThan(0)
				.WithName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_FORMULA_OWNER_ID)
				.When(x => x.PropertyOwner != null);
			RuleFor(x => x.PropertyOwner.TypeId)
				.NotNull()
				.IsInEnum()
				.WithName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_FORMULA_OWNER_TYPE)
				.When(x => x.PropertyOwner != null);
			RuleFor(x => x.Formula)
				.NotEmpty()
				.WithName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_FORMULA_REFERENCE);
			RuleFor(x => x.Formula.ObjectId)
				.NotEmpty()
				.GreaterThan(0)
				.WithName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_FORMULA_REFERENCE_ID)
				.When(x => x.Formula != null);
			RuleFor(x => x.Formula.TypeId)
				.NotNull()
				.IsInEnum()
				.WithName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_FORMULA_REFERENCE_TYPE)
				.When(x => x.Formula != null);
		}
	}
}
