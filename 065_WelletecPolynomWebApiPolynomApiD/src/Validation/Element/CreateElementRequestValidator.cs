/*
 * Rejects a CreateElementRequest that has no parent group, has a parent group whose ObjectId is
 * not positive, or has a null Name.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Requests.Element;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Element;

/// <summary>
/// Валидатор реквеста <see cref="CreateElementRequest"/>
/// </summary>
public class CreateElementRequestValidator : AbstractValidator<CreateElementRequest>
{
    /// <inheritdoc />
    public CreateElementRequestValidator()
    {
        RuleFor(x => x.ParentGroup).NotEmpty();
        // This rule runs only when ParentGroup is set. A zero ObjectId fails both NotEmpty and
        // GreaterThan.
        RuleFor(x => x.ParentGroup.ObjectId).NotEmpty().GreaterThan(0).When(x => x.ParentGroup != null);
        RuleFor(x => x.Name).NotNull();
    }
}
