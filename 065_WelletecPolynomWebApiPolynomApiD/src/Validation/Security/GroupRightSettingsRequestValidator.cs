/*
 * Requires a group identifier with a positive ObjectId and a defined enum TypeId, and a non-null
 * StructureRight.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Security;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Security;

public class GroupRightSettingsRequestValidator : AbstractValidator<GroupRightSettingsRequest>
{
    public GroupRightSettingsRequestValidator()
    {
        // A missing identifier stops the checks before its members are read.
        ClassLevelCascadeMode = CascadeMode.Stop;
        RuleFor(x => x.GroupIdentifier).NotEmpty();
        RuleFor(x => x.GroupIdentifier.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.GroupIdentifier.TypeId).NotNull().IsInEnum();
        // Under the stop mode, a missing StructureRight is reported only when the group identifier
        // is fully valid.
        RuleFor(x => x.StructureRight).NotNull();
    }
}
