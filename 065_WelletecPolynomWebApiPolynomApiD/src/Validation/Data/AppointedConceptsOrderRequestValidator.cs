/*
 * Requires a non-null AppointedConcepts list in which every entry is above zero, plus a positive
 * ObjectId. An empty list passes, because only null is rejected.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Requests.Data;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Data
{
    public class AppointedConceptsOrderRequestValidator : AbstractValidator<AppointedConceptsOrderRequest>
    {
        public AppointedConceptsOrderRequestValidator()
        {
            RuleFor(x => x.AppointedConcepts).NotNull();

            RuleForEach(x => x.AppointedConcepts).GreaterThan(0);

            RuleFor(x => x.ObjectId).NotEmpty().GreaterThan(0);
        }
    }
}
