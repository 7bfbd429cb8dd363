/*
 * Validates a request to set the default measure unit for all values of a concept property source;
 * only the source reference is checked, needing a positive id and a defined enum type id.
 */
using FluentValidation;
using Welletec.Polynom.Web.Localization;
using Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.ConceptPropertySource
{
	public class SetDefaultMeasureUnitForAllValuesConceptPropertySourceRequestValidator : AbstractValidator<SetDefaultMeasureUnitForAllValuesConceptPropertySourceRequest>
	{
		public SetDefaultMeasureUnitForAllValuesConceptPropertySourceRequestValidator ()
		{
			RuleFor(x => x.ConceptPropertySource)
				.NotEmpty()
				.WithName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_ALIAS);
			RuleFor(x => x.ConceptPropertySource.ObjectId)
				.NotEmpty()
				.GreaterThan(0)
				.WithName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_ALIAS_ID)
				.When(x => x.ConceptPropertySource != null);
			// Like the id check above, this check is skipped when the reference is null, so a null
			// reference yields one error.
			RuleFor(x => x.ConceptPropertySource.TypeId)
				.NotNull()
				.IsInEnum()
				.WithName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_ALIAS_TYPE_ID)
				.When(x => x.ConceptPropertySource != null);
		}
	}
}
