/*
 * Checks an IdentifiableObjectRequest by requiring both ObjectId and TypeId to be non-empty, and
 * each failing property gives its own error.
 */
using Welletec.Polynom.Web.Api.Models.Common;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Common
{
	public class IdentifiableObjectRequestValidator : AbstractValidator<IdentifiableObjectRequest>
	{
		public IdentifiableObjectRequestValidator()
		{
			RuleFor(x => x.ObjectId).NotEmpty();
            RuleFor(x => x.TypeId).NotEmpty();
        }
	}
}
