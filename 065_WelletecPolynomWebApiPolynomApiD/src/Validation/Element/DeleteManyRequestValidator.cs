/*
 * Validates a DeleteManyRequest: the Identifiers list must exist, and each entry must be present
 * with a positive ObjectId.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Element;

/// <summary>
/// Валидатор реквеста <see cref="DeleteManyRequest"/>
/// </summary>
public class DeleteManyRequestValidator : AbstractValidator<DeleteManyRequest>
{
    /// <inheritdoc />
    public DeleteManyRequestValidator()
    {
        // NotNull rather than NotEmpty, so an empty list passes validation.
        RuleFor(x => x.Identifiers).NotNull();
        RuleForEach(x => x.Identifiers).NotEmpty().ChildRules(id => id.RuleFor(i => i.ObjectId).GreaterThan(0));
    }
}
