/*
 * Validates a request to rename a concept property source. The source must be present, with a
 * positive ObjectId and a TypeId that is a defined enum value, and the new display name must be
 * non-null.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.ConceptPropertySource
{
	public class SetDisplayNameConceptPropertySourceRequestValidator : AbstractValidator<SetDisplayNameConceptPropertySourceRequest>
    {
        public SetDisplayNameConceptPropertySourceRequestValidator()
        {
            RuleFor(x => x.ConceptPropertySource).NotEmpty();
            // When covers both validators, so nested properties are read only for a non-null
            // source. ObjectId 0 fails both checks, while -5 fails only GreaterThan.
            RuleFor(x => x.ConceptPropertySource.ObjectId).NotEmpty().GreaterThan(0).When(x => x.ConceptPropertySource != null);
            // IsInEnum fails for numeric values that are not defined in the enum.
            RuleFor(x => x.ConceptPropertySource.TypeId).NotNull().IsInEnum().When(x => x.ConceptPropertySource != null);
            // Only null is rejected here, so an empty value passes.
            RuleFor(x => x.NewDisplayName).NotNull();
        }
    }

}
