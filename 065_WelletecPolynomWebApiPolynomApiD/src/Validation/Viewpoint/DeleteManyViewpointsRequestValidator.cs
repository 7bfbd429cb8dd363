/*
 * Requires only that the viewpoint id list is present; an empty list passes, and its entries are
 * not checked.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Models.Viewpoint;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Viewpoint;

public class DeleteManyViewpointsRequestValidator : AbstractValidator<DeleteManyViewpointsRequest>
{
	public DeleteManyViewpointsRequestValidator()
	{
		RuleFor(x => x.ViewpointIds).NotNull();
	}
}
