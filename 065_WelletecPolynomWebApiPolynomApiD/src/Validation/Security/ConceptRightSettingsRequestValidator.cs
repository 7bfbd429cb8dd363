/*
 * Requires a positive ConceptId, a group identifier with a positive ObjectId and a defined enum
 * TypeId, and a non-null Right.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Security;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Security;

public class ConceptRightSettingsRequestValidator :
    AbstractValidator<ConceptRightSettingsRequest>
{
    public ConceptRightSettingsRequestValidator()
    {
        // A missing identifier stops the checks before its members are read.
        ClassLevelCascadeMode = CascadeMode.Stop;
        // Rules run in order and stop at the first failing rule, so a bad ConceptId reports alone
        // and the group is never checked.
        RuleFor(x => x.ConceptId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.GroupIdentifier).NotEmpty();
        RuleFor(x => x.GroupIdentifier.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.GroupIdentifier.TypeId).NotNull().IsInEnum();
        RuleFor(x => x.Right).NotNull();
    }
}
