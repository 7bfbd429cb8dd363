/*
 * Declares rules for PageNumber and PageSize of a PaginatedRequest with no validators attached, so
 * these rules add no failures.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Common
{
	public class PaginatedRequestValidator : AbstractValidator<PaginatedRequest>
	{
		public PaginatedRequestValidator()
		{
			RuleFor(x => x.PageNumber);
			RuleFor(x => x.PageSize);			
		}	
	}
}
