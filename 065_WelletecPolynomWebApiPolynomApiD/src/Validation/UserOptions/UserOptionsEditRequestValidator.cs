/*
 * Lists three properties of the user options edit request with no checks, so this validator
 * accepts any values for them.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Models.UserOptions;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.UserOptions;

public class UserOptionsEditRequestValidator : AbstractValidator<UserOptionsEditRequest>
{
	public UserOptionsEditRequestValidator()
	{
		RuleFor(x => x.ViewApplicableOnly);
		RuleFor(x => x.ObjectAutoSave);
		RuleFor(x => x.AdditionalUserOptions);
	}
}
