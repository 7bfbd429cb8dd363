/*
 * Requires the restricted list object id to be above zero, because NotEmpty alone would let
 * negative values through; IsEnabled has no check.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Models.UserOptions;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.UserOptions;

public class UserOptionsForRestrictedListEditRequestValidator : AbstractValidator<UserOptionsForRestrictedListEditRequest>
{
	public UserOptionsForRestrictedListEditRequestValidator()
	{
		RuleFor(x => x.RestrictedListObjectId).NotEmpty().GreaterThan(0);
		RuleFor(x => x.IsEnabled);
	}
}
