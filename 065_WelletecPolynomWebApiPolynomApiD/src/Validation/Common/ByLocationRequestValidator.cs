/*
 * Checks a ByLocationRequest: validation fails unless Location is non-empty.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Common
{
	public class ByLocationRequestValidator : AbstractValidator<ByLocationRequest>
	{
		public ByLocationRequestValidator()
		{
			// Null, blank or default values for Location each produce a failure.
			RuleFor(x => x.Location).NotEmpty();
		}
	}
}
