/*
 * Names three properties of the additional user options edit request but attaches no checks to
 * them, so any values pass.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Models.UserOptions;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.UserOptions;

public class AdditionalUserOptionsEditRequestValidator : AbstractValidator<AdditionalUserOptionsEditRequest>
{
	public AdditionalUserOptionsEditRequestValidator()
	{
		RuleFor(x => x.IsWithoutAllRestrictedLists);
		RuleFor(x => x.IsSuitableForAllRestrictedLists);
		RuleFor(x => x.UserOptionsForRestrictedLists);
	}
}
