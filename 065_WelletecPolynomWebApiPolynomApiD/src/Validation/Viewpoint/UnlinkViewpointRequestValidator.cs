/*
 * Requires both the element and the viewpoint of an unlink request, each with an object id above
 * zero and a defined type id. The When guards skip the inner checks for a missing object, so that
 * object fails only its own NotEmpty rule.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Viewpoint;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Viewpoint;

public class UnlinkViewpointRequestValidator : AbstractValidator<UnlinkViewpointRequest>
{
	public UnlinkViewpointRequestValidator()
	{
		RuleFor(x => x.Element).NotEmpty();
		RuleFor(x => x.Element.ObjectId).NotEmpty().GreaterThan(0).When(x => x.Element != null);
		RuleFor(x => x.Element.TypeId).NotNull().IsInEnum().When(x => x.Element != null);

		RuleFor(x => x.Viewpoint).NotEmpty();
		RuleFor(x => x.Viewpoint.ObjectId).NotEmpty().GreaterThan(0).When(x => x.Viewpoint != null);
		RuleFor(x => x.Viewpoint.TypeId).NotNull().IsInEnum().When(x => x.Viewpoint != null);
	}
}
