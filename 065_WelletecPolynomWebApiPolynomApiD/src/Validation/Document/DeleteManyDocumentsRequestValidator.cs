/*
 * Requires a non-null DocumentIds list in which every id is non-zero and above zero. An empty list
 * passes.
 */
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Document
{
    public class DeleteManyDocumentsRequestValidator : AbstractValidator<DeleteManyDocumentsRequest>
    {
        public DeleteManyDocumentsRequestValidator()
        {
            RuleFor(x => x.DocumentIds).NotNull();

            RuleForEach(x => x.DocumentIds).NotEmpty().GreaterThan(0);
        }
    }
}
