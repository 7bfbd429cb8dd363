using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Viewpoint;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Viewpoint;
public class LinkViewpointsRequestValidator : AbstractValidator<LinkViewpointsRequest>
{
	public LinkViewpointsRequestValidator()
	{
		RuleFor(x => x.Viewpoints).NotNull();
		// The Element rules below still run when Element is null, because no condition skips them.
		RuleFor(x => x.Element).NotEmpty();
		// The object id must be positive, and the type id must be a defined enum value.
		RuleFor(x => x.Element.ObjectId).NotEmpty().GreaterThan(0);
		RuleFor(x => x.Element.TypeId).NotNull().IsInEnum();
	}
}
