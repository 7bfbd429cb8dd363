/*
 * Rejects a create request unless both its Concept and PropertyDefinition references are present,
 * each with a positive ObjectId and a TypeId that is a defined enum member.
 */
using Welletec.Polynom.Web.Api.Data;
using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.ConceptPropertySource
{
    /// <summary>
    ///     Валидатор модели запроса на добавление источника данных
    /// </summary>
    public class CreateConceptPropertySourceRequestValidator : AbstractValidator<CreateConceptPropertySourceRequest>
    {
        /// <summary>
        ///     Конструктор валидатора модели запроса на добавление источника данных
        /// </summary>
        public CreateConceptPropertySourceRequestValidator()
        {
            // A null Concept fails here, and the guarded nested rules below are then skipped, so
            // the missing object is reported once.
            RuleFor(x => x.Concept).NotEmpty();
            // The When condition applies to both validators in the chain and keeps the nested
            // access from running on a null Concept; for example, ObjectId -5 passes NotEmpty but
            // fails GreaterThan(0).
            RuleFor(x => x.Concept.ObjectId).NotEmpty().GreaterThan(0).When(x => x.Concept != null);
            RuleFor(x => x.Concept.TypeId).NotNull().IsInEnum().When(x => x.Concept != null);

            RuleFor(x => x.PropertyDefinition).NotEmpty();
            RuleFor(x => x.PropertyDefinition.ObjectId).NotEmpty().GreaterThan(0).When(x => x.PropertyDefinition != null);
            RuleFor(x => x.PropertyDefinition.TypeId).NotNull().IsInEnum().When(x => x.PropertyDefinition != null);
        }
    }
}
