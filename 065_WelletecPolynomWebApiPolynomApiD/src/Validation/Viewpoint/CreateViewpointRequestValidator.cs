/*
 * Accepts a create-viewpoint request only when the group id is above zero; Name is listed but not
 * checked.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Models.Viewpoint;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Viewpoint;

public class CreateViewpointRequestValidator : AbstractValidator<CreateViewpointRequest>
{
	public CreateViewpointRequestValidator()
	{
		RuleFor(x => x.GroupId).NotEmpty().GreaterThan(0);
		RuleFor(x => x.Name);
	}
}
