/*
 * Validates an update request for a concept property source with FluentValidation. The request
 * must carry a source reference whose id is positive and whose type id is a defined enum value,
 * and the id and type checks run only when that reference is present. The other request fields get
 * no checks, only localized display names, so any value they hold passes.
 */
using FluentValidation;
using Welletec.Polynom.Web.Localization;
using Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.ConceptPropertySource
{
	public class EditConceptPropertySourceRequestValidator : AbstractValidator<UpdateConceptPropertySourceRequest>
	{
		public EditConceptPropertySourceRequestValidator ()
		{
			// NotEmpty on the reference fails when it is null, and that is then the only error
			// reported for it, because the two nested rules are skipped.
			RuleFor(x => x.ConceptPropertySource)
				.NotEmpty()
				.WithName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_ALIAS);
			// NotEmpty rejects 0 and GreaterThan(0) also rejects negatives: an id of 0 fails the
			// first check, -5 passes it but fails the second, and 7 passes both. The When guard
			// covers both checks, so ObjectId is never read through a null reference.
			RuleFor(x => x.ConceptPropertySource.ObjectId)
				.NotEmpty()
				.GreaterThan(0)
				.WithName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_ALIAS_ID)
				.When(x => x.ConceptPropertySource != null);
			// IsInEnum rejects a value that is not a defined member of the type id's enum, such as
			// an arbitrary number cast to it.
			RuleFor(x => x.ConceptPropertySource.TypeId)
				.NotNull()
				.IsInEnum()
				.WithName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_ALIAS_TYPE_ID)
				.When(x => x.ConceptPropertySource != null);
			// Rules with only a display name add no checks; they just set the display name used in
			// messages for these fields.
			RuleFor(x => x.DefaultMeasureUnit)
				.Configure(r => r.SetDisplayName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_DEFAULT_MEASURE_UNIT));
			RuleFor(x => x.DefaultPropertyValue)
				.Configure(r => r.SetDisplayName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_DEFAULT_VALUE));
			RuleFor(x => x.IsDefaultIfEmpty)
				.Configure(r => r.SetDisplayName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_DEFAULT_IF_EMPTY));
			RuleFor(x => x.IsDisplayedForSelection)
				.Configure(r => r.SetDisplayName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_DISPLAYED_FOR_SELECTION));
			RuleFor(x => x.IsDynamic)
				.Configure(r => r.SetDisplayName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_DYNAMIC));
			RuleFor(x => x.IsHidden).Configure(r => r.SetDisplayName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_HIDDEN));
			RuleFor(x => x.IsIndexable)
				.Configure(r => r.SetDisplayName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_INDEXABLE));
			RuleFor(x => x.IsMandatory)
				.Configure(r => r.SetDisplayName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_MANDATORY));
			RuleFor(x => x.IsNameManuallySet)
				.Configure(r => r.SetDisplayName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_NAME_MANUALLY_SET));
			RuleFor(x => x.IsReadOnly)
				.Configure(r => r.SetDisplayName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_READ_ONLY));
			RuleFor(x => x.IsSetBeforeApplying)
				.Configure(r => r.SetDisplayName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_SET_BEFORE_APPLYING));
			RuleFor(x => x.IsSpecial)
				.Configure(r => r.SetDisplayName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_SPECIAL));
			RuleFor(x => x.IsUnique).Configure(r => r.SetDisplayName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_IS_UNIQUE));
			// Position gets no range check here, so zero or negative positions pass this
			// validator.
			RuleFor(x => x.Position)
				.Configure(r => r.SetDisplayName(LocalizedStrings.VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_POSITION));
		}
	}
}
