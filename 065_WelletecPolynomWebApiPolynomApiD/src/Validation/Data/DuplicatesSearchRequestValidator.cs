/*
 * Checks a duplicates search request the same way for OwnerScope and SourceElement: each must be
 * present, with an ObjectId above zero and a TypeId inside its enum.
 */
using Welletec.Polynom.Web.Api.Data;
using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Requests.Data;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Data
{
    /// <summary>
    ///     Валидатор модели запроса на поиск дубликатов
    /// </summary>
    public class DuplicatesSearchRequestValidator : AbstractValidator<GetDuplicatesRequest>
    {
        /// <summary>
        ///     Конструктор валидатора модели запроса на поиск дубликатов
        /// </summary>
        public DuplicatesSearchRequestValidator()
        {
            // A null OwnerScope is reported here, while the nested rules guarded by When below are
            // not evaluated for it.
            RuleFor(x => x.OwnerScope).NotEmpty();
            RuleFor(x => x.OwnerScope.ObjectId).NotEmpty().GreaterThan(0).When(x => x.OwnerScope != null);
            RuleFor(x => x.OwnerScope.TypeId).NotNull().IsInEnum().When(x => x.OwnerScope != null);

            RuleFor(x => x.SourceElement).NotEmpty();
            RuleFor(x => x.SourceElement.ObjectId).NotEmpty().GreaterThan(0).When(x => x.SourceElement != null);
            // IsInEnum rejects a TypeId whose numeric value matches no declared member, such as an
            // integer cast to the enum that is out of range.
            RuleFor(x => x.SourceElement.TypeId).NotNull().IsInEnum().When(x => x.SourceElement != null);
        }
    }
}
