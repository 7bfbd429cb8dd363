using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Element;

/// <summary>
/// Валидатор реквеста <see cref="UnlinkElementRequest"/>
/// </summary>
public class UnlinkElementRequestValidator : AbstractValidator<UnlinkElementRequest>
{
    /// <inheritdoc />
    public UnlinkElementRequestValidator()
    {
        // NotEmpty on a reference rejects only null; the element and the viewpoint must each carry
        // a positive id and a defined type.
        RuleFor(x => x.Element).NotEmpty();
        RuleFor(x => x.Element.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.Element.TypeId).NotNull().IsInEnum();
        RuleFor(x => x.Viewpoint).NotEmpty();
        RuleFor(x => x.Viewpoint.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.Viewpoint.TypeId).NotNull().IsInEnum();
    }
}
