/*
 * Validates a request to reset the unique flag of a concept property source: it requires a source
 * reference whose id is positive and whose type id is a defined enum value.
 */
using FluentValidation;
using Welletec.Polynom.Web.Localization;
using Welletec.Polynom.Web.Api.Models.ConceptPropertySource;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.ConceptPropertySource
{
	public class ResetIsUniqueConceptPropertySourceRequestValidator : AbstractValidator<ResetIsUniqueConceptPropertySourceRequest>
	{
		public ResetIsUniqueConceptPropertySourceRequestValidator ()
		{
			// The nested rules below run only when the reference is present.
			RuleFor(x => x.ConceptPropertySource)
				.NotEmpty()
				.WithName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_ALIAS);
			// An id of 0 fails NotEmpty and -3 fails GreaterThan(0); only positive ids pass.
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
