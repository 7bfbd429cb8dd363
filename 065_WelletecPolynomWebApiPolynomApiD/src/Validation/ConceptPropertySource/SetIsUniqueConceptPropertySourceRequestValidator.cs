/*
 * Validates a request to mark a concept property source unique, requiring a non-null source
 * reference with a positive id and a defined enum type id.
 */
using FluentValidation;
using Welletec.Polynom.Web.Localization;
using Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.ConceptPropertySource
{
	public class SetIsUniqueConceptPropertySourceRequestValidator : AbstractValidator<SetIsUniqueConceptPropertySourceRequest>
	{
		public SetIsUniqueConceptPropertySourceRequestValidator ()
		{
			RuleFor(x => x.ConceptPropertySource)
				.NotEmpty()
				.WithName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_ALIAS);
			// The When guard applies to both NotEmpty and GreaterThan(0); without it the id would
			// be read through a null reference.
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
		}
	}
}
