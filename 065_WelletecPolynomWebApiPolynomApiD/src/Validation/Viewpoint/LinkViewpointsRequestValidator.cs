/*
 * Requires a link-viewpoints request to carry a viewpoints list and an element whose object id is
 * above zero and whose type id is a defined enum value. An empty viewpoints list passes.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Viewpoint;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Viewpoint;
public class LinkViewpointsRequestValidator : AbstractValidator<LinkViewpointsRequest>
{
	public LinkViewpointsRequestValidator()
	{
		RuleFor(x => x.Viewpoints).NotNull();
		// The nested Element rules below are skipped when Element is null.
		RuleFor(x => x.Element).NotEmpty();
		RuleFor(x => x.Element.ObjectId).NotEmpty().GreaterThan(0).When(x => x.Element != null);
		RuleFor(x => x.Element.TypeId).NotNull().IsInEnum().When(x => x.Element != null);
	}
}
