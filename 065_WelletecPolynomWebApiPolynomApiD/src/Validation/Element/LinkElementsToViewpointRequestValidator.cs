/*
 * Checks a LinkElementsToViewpointRequest: it needs at least one element and a viewpoint with a
 * positive ObjectId and a defined TypeId.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Requests.Element;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Element;

public class LinkElementsToViewpointRequestValidator : AbstractValidator<LinkElementsToViewpointRequest>
{
    public LinkElementsToViewpointRequestValidator()
    {
        // Only the list's presence and size are checked here. Its individual elements are not
        // validated.
        RuleFor(x => x.Elements).NotEmpty();
        RuleFor(x => x.Viewpoint).NotNull();
        RuleFor(x => x.Viewpoint.ObjectId).NotEmpty().GreaterThan(0).When(x => x.Viewpoint != null);
        RuleFor(x => x.Viewpoint.TypeId).NotNull().IsInEnum().When(x => x.Viewpoint != null);
    }
}
