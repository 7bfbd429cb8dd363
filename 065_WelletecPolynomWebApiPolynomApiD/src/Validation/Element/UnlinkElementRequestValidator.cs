/*
 * Validates an UnlinkElementsFromViewpointRequest: the element list must be non-empty, each entry
 * needs a positive ObjectId and a defined TypeId, and the viewpoint is held to the same two
 * checks.
 */
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Element;

/// <summary>
/// Валидатор реквеста <see cref="UnlinkElementRequest"/>
/// </summary>
public class UnlinkElementRequestValidator : AbstractValidator<Welletec.Polynom.Web.Api.Data.Requests.Element.UnlinkElementsFromViewpointRequest>
{
    /// <inheritdoc />
    public UnlinkElementRequestValidator()
    {
        RuleFor(x => x.Elements).NotEmpty();
        // An ObjectId of -3 fails only GreaterThan, while 0 also fails NotEmpty, so two errors are
        // reported.
        RuleForEach(x => x.Elements).ChildRules(item => { item.RuleFor(i => i.ObjectId).NotEmpty().GreaterThan(0);
        item.RuleFor(i => i.TypeId).NotNull().IsInEnum(); });
        RuleFor(x => x.Viewpoint).NotEmpty();
        RuleFor(x => x.Viewpoint.ObjectId).NotEmpty().GreaterThan(0).When(x => x.Viewpoint != null);
        RuleFor(x => x.Viewpoint.TypeId).NotNull().IsInEnum().When(x => x.Viewpoint != null);
    }
}
