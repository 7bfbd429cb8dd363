/*
 * Declares rules for PageNumber, PageSize and FilterString of a GetAllConceptsRequest with no
 * validators chained, so any values pass these rules.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Requests.Concept;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Concept
{
	public class GetAllConceptsRequestValidator : AbstractValidator<GetAllConceptsRequest>
	{
		public GetAllConceptsRequestValidator()
		{
			RuleFor(x => x.PageNumber);
			RuleFor(x => x.PageSize);
			RuleFor(x => x.FilterString);
		}
	}

}
