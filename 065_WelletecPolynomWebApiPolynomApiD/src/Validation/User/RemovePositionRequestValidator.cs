/*
 * Validates removing a position from a user: both ids must be positive, since NotEmpty rejects 0
 * and GreaterThan(0) rejects negatives such as -1.
 */
using Welletec.Polynom.Web.Api.Data.Requests.User;

using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.User;

public class RemovePositionRequestValidator : AbstractValidator<RemovePositionRequest>
{
    public RemovePositionRequestValidator()
    {
        RuleFor(x => x.PositionId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.UserId).NotEmpty().GreaterThan(0);
    }
}
