/*
 * Rejects an add-position request unless both the identifier and the position identifier are
 * present, each with an object id above zero and a type id that is a defined enum value.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Requests.User;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.User;
public class AddPositionRequestValidator : AbstractValidator<AddPositionRequest>
{
	public AddPositionRequestValidator()
	{
		// A missing identifier stops the checks before its members are read.
		ClassLevelCascadeMode = CascadeMode.Stop;
		RuleFor(x => x.Identifier).NotEmpty();
		RuleFor(x => x.Identifier.ObjectId).NotEmpty().GreaterThan(0);
		RuleFor(x => x.Identifier.TypeId).NotNull().IsInEnum();

		RuleFor(x => x.PositionIdentifier).NotEmpty();
		RuleFor(x => x.PositionIdentifier.ObjectId).NotEmpty().GreaterThan(0);
		RuleFor(x => x.PositionIdentifier.TypeId).NotNull().IsInEnum();
	}
}
